/*
 * Non-generic WPF command whose _execute holds either a parameterless action with an optional
 * predicate, or a string-taking action; Execute checks the stored delegate's runtime type to
 * choose how to call it.
 */
using System;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms
{
    internal class RelayCommand : ICommand
    {
        /// <summary>
        /// Typed as object so that one field can hold either delegate type.
        /// </summary>
        private readonly object _execute;
        private readonly Func<bool> _canExecute;
        
        #region Ctor

        internal RelayCommand(Action execute)
            : this(execute, null)
        {
        }

        internal RelayCommand(Action execute, Func<bool> canExecute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }


        /// <summary>
        /// No predicate is set here, so CanExecute always returns true for commands built this way.
        /// </summary>
        public RelayCommand(Action<string> addAcadDrawing)
        {
            this.addAcadDrawing = addAcadDrawing ?? throw new ArgumentNullException(nameof(addAcadDrawing));
            _execute = addAcadDrawing;
        }
        #endregion

        #region Public members
        private object _requerySuggestedLocal;
        private Action<string> addAcadDrawing;

        /// <summary>
        /// Handlers are attached to CommandManager.RequerySuggested, so WPF re-queries CanExecute
        /// on its own.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter) => _canExecute == null || _canExecute();
        public virtual void Execute(object parameter)
        {
            // The plain action ignores the parameter; the drawing action gets it as its text.
            if (_execute is Action action)
            {
                action();
            }
            else
            {
                // A non-string parameter is passed as its ToString text; a null parameter passes
                // null.
                addAcadDrawing?.Invoke(parameter as string ?? parameter?.ToString());
            }
        }

        #endregion
    }
}
