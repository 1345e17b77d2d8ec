using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TELBEZO.Hive.Cms
{
    /// <summary>
    /// Holds the change-notification helpers. The method named NotifyPropertyChanged lives here,
    /// in the grandparent, because a class cannot declare a member with its own name.
    /// </summary>
    public abstract class PropertyChangedNotifier : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value and raises PropertyChanged when it differs from the stored one.
        /// </summary>
        protected bool NotifyPropertyChanged<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Base class of the models and of the application state that raise PropertyChanged.
    /// </summary>
    public class NotifyPropertyChanged : PropertyChangedNotifier
    {
        protected bool Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            return NotifyPropertyChanged(ref field, value, propertyName);
        }

        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            return NotifyPropertyChanged(ref field, value, propertyName);
        }
    }
}
