/*
 * Base for view models: OnPropertyChanged raises PropertyChanged, defaulting the name to the
 * calling property.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ZabbixAsistantGUIConf
{
    public class NPC : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        public void OnPropertyChanged([CallerMemberName] string prop = "")
        {
            if (PropertyChanged != null) PropertyChanged.Invoke(this, new PropertyChangedEventArgs(prop));
        }
    }
}
