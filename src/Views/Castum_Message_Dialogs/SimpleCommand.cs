/*
 * ICommand built from two optional delegates: with no predicate it can always execute, and with no
 * action, Execute does nothing.
 */
using System;
using System.Windows.Input;

namespace GUI.Views.Castum_Message_Dialogs
{
    public class SimpleCommand : ICommand
    {
        public Predicate<object> CanExecuteDelegate { get; set; }
        public Action<object> ExecuteDelegate { get; set; }

        public bool CanExecute(object parameter)
        {
            if (CanExecuteDelegate != null)
                return CanExecuteDelegate(parameter);
            return true;
        }
        /// <summary>
        /// Forwards subscribers to CommandManager.RequerySuggested, so WPF asks CanExecute again
        /// whenever it suggests a requery.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
        public void Execute(object parameter)
        {
            if (ExecuteDelegate != null)
                ExecuteDelegate(parameter);
        }
    }
}
