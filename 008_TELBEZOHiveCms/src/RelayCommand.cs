using System;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms
{
    internal class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        internal RelayCommand(Action<T> execute)
        {
        }

        internal RelayCommand(Action<T> execute, Func<T, bool> canExecute)
        {
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// This returns true for any parameter, including null.
        /// </summary>
        public bool CanExecute(object parameter) => true;
        /// <summary>
        /// This is virtual so that subclasses can replace what a command does.
        /// </summary>
        public virtual void Execute(object parameter) { }
    }
}
