using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TELBEZO.Hive.Cms.UI.Shared.Messages
{
    /// <summary>
    /// Hands each published message to the subscribers of its type (and of the types it derives from), in the order
    /// they subscribed.
    /// </summary>
    public static class MessageDistributor
    {
        private static readonly object _lock = new object();
        private static readonly List<KeyValuePair<Type, Delegate>> _subscribers = new List<KeyValuePair<Type, Delegate>>();

        public static void Subscribe<T>(Action<T> handler)
        {
            lock (_lock)
            {
                _subscribers.Add(new KeyValuePair<Type, Delegate>(typeof(T), handler));
            }
        }

        public static void Unsubscribe<T>(Action<T> handler)
        {
            lock (_lock)
            {
                _subscribers.RemoveAll(s => s.Key == typeof(T) && Equals(s.Value, handler));
            }
        }

        /// <summary>
        /// Publishes a message that answers later (e.g. a dialog the user closes): <paramref name="onCompleted"/> runs when
        /// the subscriber that handles it calls its Callback (ShowRevitSheetViewsSelectorMessage), or, for other messages,
        /// once all subscribers have run.
        /// </summary>
        public static void Publish<T>(T message, Action<T> onCompleted)
        {
            if (onCompleted == null)
            {
                Publish(message);
                return;
            }

            if (message is ShowRevitSheetViewsSelectorMessage selectorMessage)
            {
                var previous = selectorMessage.Callback;
                selectorMessage.Callback = () =>
                {
                    previous?.Invoke();
                    onCompleted(message);
                };
                Publish(message);
                return;
            }

            Publish(message);
            onCompleted(message);
        }

        public static void Publish<T>(T message)
        {
            List<KeyValuePair<Type, Delegate>> subscribers;
            lock (_lock)
            {
                subscribers = _subscribers.Where(s => s.Key.IsInstanceOfType(message)).ToList();
            }

            foreach (var subscriber in subscribers)
            {
                subscriber.Value.DynamicInvoke(message);
            }
        }
    }

    /// <summary>
    /// A notice to show the user: what it is about, its title and text, and the buttons of the dialog.
    /// </summary>
    public class NotificationMessage
    {
        /// <summary>
        /// The same, with the buttons named by the generic DialogResult (same values as Windows Forms').
        /// </summary>
        public NotificationMessage(string category, string action, string title, string message, Generic.DialogResult buttons)
            : this(category, action, title, message, (DialogResult)(int)buttons)
        {
        }

        public NotificationMessage(string category, string action, string title, string message, DialogResult buttons)
        {
            Category = category;
            Action = action;
            Title = title;
            Message = message;
            Buttons = buttons;
        }

        public string Category { get; }

        public string Action { get; }

        public string Title { get; }

        public string Message { get; }

        public DialogResult Buttons { get; }
    }

    /// <summary>
    /// Asks for the selector of the Revit sheet views (or element types) of a content; Callback runs once the user has chosen.
    /// </summary>
    public class ShowRevitSheetViewsSelectorMessage
    {
        public ShowRevitSheetViewsSelectorMessage(Guid contentId, Guid searchPageId, string title, bool multiSelect, System.Collections.IEnumerable items)
        {
            ContentId = contentId;
            SearchPageId = searchPageId;
            Title = title;
            MultiSelect = multiSelect;
            Items = items;
        }

        public Guid ContentId { get; }

        public Guid SearchPageId { get; }

        public string Title { get; }

        public bool MultiSelect { get; }

        public System.Collections.IEnumerable Items { get; }

        public List<object> SelectedItems { get; } = new List<object>();

        /// <summary>
        /// What the selector works on (its view model), set by whoever shows it.
        /// </summary>
        public object Data { get; set; }

        public Action Callback { get; set; }
    }
}

namespace TELBEZO.Hive.Cms.UI.Shared.Messages.Generic
{
    /// <summary>
    /// The buttons of a notice (and the one the user pressed), for code without Windows Forms; the values are those of
    /// System.Windows.Forms.DialogResult.
    /// </summary>
    public enum DialogResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Abort = 3,
        Retry = 4,
        Ignore = 5,
        Yes = 6,
        No = 7
    }

    /// <summary>
    /// A content was opened (of the Hive.Cms.Shared content model, kept as it is given).
    /// </summary>
    public class ContentOpenedMessage
    {
        public ContentOpenedMessage(object content)
        {
            Content = content;
        }

        public object Content { get; }
    }

    public class FileOrFolderOpenedMessage
    {
        public FileOrFolderOpenedMessage(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }
}
