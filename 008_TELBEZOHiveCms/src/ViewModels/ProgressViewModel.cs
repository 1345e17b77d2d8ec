using System;
using System.Windows.Input;
using TELBEZO.Hive.Cms.Services;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// A View Model for data bound to a <see cref="Controls.ProgressView"/>
    /// </summary>
    public class ProgressViewModel : ViewModelBase, IDisposable
    {
        private int _value;
        private int _maxValue;
        private string _message;
        private bool _isIndeterminate;
        /// <summary>
        /// Only describes the operation; cancelling still goes through CancelCommand and the
        /// IsCancelled flag.
        /// </summary>
        private bool _isCancellable;
        private readonly ICommand _cancel;

        public ProgressViewModel()
        {
            _cancel = new RelayCommand(Cancel);
        }

        /// <summary>
        /// The current progress value.
        /// </summary>
        public int Value 
        {
            // SetProperty is expected to raise change notification only when the value actually
            // changes, so bound progress views refresh on real updates.
            get { return _value; }
            set { SetProperty(ref _value, value); }
        }

        /// <summary>
        /// The maximum value of the progress.
        /// </summary>
        public int MaxValue 
        {
            get { return _maxValue; }
            set { SetProperty(ref _maxValue, value); }
        }

        /// <summary>
        /// A message providing progress context.
        /// </summary>
        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value); }
        }

        /// <summary>
        /// Gets or sets whether the progress indicator is indeterminate.
        /// If <c>false</c> the <see cref="Value"/> and <see cref="MaxValue"/>
        /// properties are used for presenting current progress context.
        /// </summary>
        public bool IsIndeterminate
        {
            get { return _isIndeterminate; }
            set { SetProperty(ref _isIndeterminate, value); }
        }

        /// <summary>
        /// Gets or sets whether the given operation is cancellable.
        /// </summary>
        public bool IsCancellable 
        {
            get { return _isCancellable; }
            set { SetProperty(ref _isCancellable, value); }
        }

        /// <summary>
        /// Gets whether the current operation is cancelled.
        /// </summary>
        public bool IsCancelled { get; private set; }

        /// <summary>
        /// A command to cancel the current operation.
        /// </summary>
        public ICommand CancelCommand
        {
            get { return _cancel; }
        }

        private double _secondsRemaining;

        /// <summary>
        /// The same as <see cref="Value"/>, under the name the download progress uses.
        /// </summary>
        public int Progress
        {
            get { return Value; }
            set { Value = value; }
        }

        /// <summary>
        /// The same as <see cref="MaxValue"/>, under the name the download progress uses.
        /// </summary>
        public int ProgressMaximum
        {
            get { return MaxValue; }
            set { MaxValue = value; }
        }

        /// <summary>
        /// The estimated time left of the operation, in seconds.
        /// </summary>
        public double SecondsRemaining
        {
            get { return _secondsRemaining; }
            set { SetProperty(ref _secondsRemaining, value); }
        }

        /// <summary>
        /// Set once the operation is over and its progress is to be hidden.
        /// </summary>
        public bool IsCompleted { get; private set; }

        /// <summary>
        /// Raised once when the operation is over, so the view showing the progress can close.
        /// </summary>
        public event EventHandler Completed;

        /// <summary>
        /// Ends the progress: marks it completed and raises <see cref="Completed"/> (once).
        /// </summary>
        public void Dispose()
        {
            if (IsCompleted)
            {
                return;
            }

            IsCompleted = true;
            OnPropertyChanged(nameof(IsCompleted));
            Completed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Sets a flag only; it raises no change notification, so the running operation must poll
        /// IsCancelled to notice it. Nothing shown clears it again.
        /// </summary>
        private void Cancel()
        {
            IsCancelled = true;
        }
    }
}
