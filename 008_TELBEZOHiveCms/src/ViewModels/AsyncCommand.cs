// A command whose work is asynchronous: the views that need to await it (the content attachments' open and
// download) call ExecuteAsync; a binding's Execute starts it.
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public class AsyncCommand : ICommand
    {
        private readonly Func<object, Task> _execute;

        public AsyncCommand(Func<object, Task> execute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public async void Execute(object parameter) => await ExecuteAsync(parameter);

        public Task ExecuteAsync(object parameter) => _execute(parameter);
    }
}
