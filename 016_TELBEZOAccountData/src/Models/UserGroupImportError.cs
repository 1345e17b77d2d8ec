using System;

namespace TELBEZO.Account.Data.Models
{
        /// <summary>
        /// A class representing an error that occured when importing a user group.
        /// </summary>
        public class UserGroupImportError
        {
                /// <summary>
                /// Gets or sets the name.
                /// </summary>
                /// <value>The name.</value>
                public string Name { get; set; }

                /// <summary>
                /// Gets or sets the message.
                /// </summary>
                /// <value>The message.</value>
                public string Message { get; set; }

                /// <summary>
                /// Initializes a new instance of the <see cref="UserGroupImportError" /> class. This constructor is
                /// expected to be called by serialization.
                /// </summary>
                [Obsolete("This constructor is only for serialization")]
                public UserGroupImportError()
                {
                }

                /// <summary>
                /// Initializes a new instance of the <see cref="UserGroupImportError" /> class.
                /// </summary>
                /// <param name="name">The name.</param>
                /// <param name="message">The message.</param>
                public UserGroupImportError(string name, string message)
                {
                        // Both arguments are checked before either property is set, so a failed
                        // call never leaves a half-filled error. Empty strings are accepted, and
                        // only null is rejected.
                        if (name == null)
                                throw new ArgumentNullException(nameof(name));
                        if (message == null)
                                throw new ArgumentNullException(nameof(message));

                        // Once built through this constructor, Name and Message are non-null. The
                        // public setters and the serialization constructor can still leave them
                        // null, so readers should not rely on that.
                        Name = name;
                        Message = message;
                }
        }
}
