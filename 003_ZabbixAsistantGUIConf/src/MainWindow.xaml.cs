/*
 * Connects the window's PasswordBox to MainVM.Password, since its Password property cannot be
 * data-bound. When MainVM reports an existing task, the box is filled with a fixed string at
 * startup. Clicking the task chip while a task exists clears the box.
 */
using System.Windows;
using System.Windows.Controls;
using ZabbixAsistantGUIConf.VM;

namespace ZabbixAsistantGUIConf
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {

            InitializeComponent();
            // This has to run after InitializeComponent, because that call creates both the MainVM
            // DataContext and PB.
            PasswordBoxFilled();
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Runs on every keystroke, including changes made from code, so MainVM.Password always
            // matches the box.
            if(DataContext != null) ((MainVM)DataContext).Password = ((PasswordBox)sender).Password;
        }


        private void PasswordBoxFilled()
        {
            var VM= DataContext as MainVM;
            if (VM != null)
            {
                if (VM.TaskExist)
                {
                    PB.Password = "12345";
                }
            }
        }

       

        private void TaskButtonClick(object sender, RoutedEventArgs e)
        {
            var VM = DataContext as MainVM;
            if (VM != null && VM.TaskExist)
            {
                // Clearing PB raises PasswordChanged, which empties MainVM.Password as well.
                PB.Password = "";
            }
        }
    }
}
