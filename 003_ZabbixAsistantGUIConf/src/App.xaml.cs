using System.Windows;

namespace ZabbixAsistantGUIConf
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
