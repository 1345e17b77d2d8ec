/*
 * Generic WPF command that converts the command parameter to T with Cast before handing it to the
 * action and the optional predicate.
 */
using System;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms
{
    internal class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        internal RelayCommand(Action<T> execute)
            : this(execute, null)
        {
        }

        internal RelayCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter) => _canExecute == null || _canExecute(Cast(parameter));
        public virtual void Execute(object parameter) => _execute(Cast(parameter));

        /// <summary>
        /// Null becomes default(T), for example 0 when T is int. A non-null value of another type
        /// throws InvalidCastException.
        /// </summary>
        private static T Cast(object parameter) => parameter == null ? default : (T)parameter;
    }
}
