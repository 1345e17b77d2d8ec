using System;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms
{
    internal class RelayCommand : ICommand
    {
        private readonly object _execute;
        private readonly Func<bool> _canExecute;
        
        #region Ctor

        internal RelayCommand(Action execute)
        {
        }

        /// <summary>
        /// The canExecute argument takes no parameter, unlike the generic RelayCommand, which
        /// passes the command parameter to its predicate.
        /// </summary>
        internal RelayCommand(Action execute, Func<bool> canExecute)
        {
        }


        public RelayCommand(Action<string> addAcadDrawing)
        {
		}
        #endregion

        #region Public members
        private object _requerySuggestedLocal;
        private Action<string> addAcadDrawing;

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// This returns true for any parameter, so bindings never disable this command.
        /// </summary>
        public bool CanExecute(object parameter) => true;
        public virtual void Execute(object parameter) { }

        #endregion
    }
}
