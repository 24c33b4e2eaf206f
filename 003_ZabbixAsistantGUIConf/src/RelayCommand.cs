/*
 * Turns an execute delegate and an optional predicate into a WPF ICommand. Neither delegate ever
 * receives null: a null parameter is replaced by a new object.
 */
using System;
using System.Windows.Input;

namespace ZabbixAsistantGUIConf
{
    public class RelayCommand :ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<object, bool>? _canExecute;
        public event EventHandler? CanExecuteChanged
        {
            // CanExecuteChanged is forwarded to CommandManager.RequerySuggested, so WPF re-checks
            // bound controls after input and focus changes without the view model raising
            // anything.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
        public RelayCommand(Action<object> execute, Func<object, bool>? canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            // With no predicate, the command is always enabled.
            return _canExecute == null || _canExecute(parameter == null ? new object() : parameter);
                
        }

        public void Execute(object parameter)
        {
            _execute?.Invoke(parameter == null ? new object() : parameter);
        }
    }
}
