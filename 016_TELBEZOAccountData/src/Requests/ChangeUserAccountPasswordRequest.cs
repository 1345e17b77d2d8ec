/*
 * Carries a user id and a new password, plus an optional current password, for a password change.
 * Only NewPassword is Required, so CurrentPassword may stay null.
 */
using TELBEZO.Account.Data.Attributes;
using System;
using System.ComponentModel.DataAnnotations;

namespace TELBEZO.Account.Data.Requests
{
    public class ChangeUserAccountPasswordRequest
    {
        [RequiredId]
        [Display(Name = "Id")]
        public int UserId { get; set; }

        [Display(Name = "Current Password")]
        [DataType(DataType.Password)]
        public string CurrentPassword { get; set; }

        [Display(Name = "New Password")]
        [DataType(DataType.Password)]
        [TelbezoAccountPassword]
        [Required(ErrorMessage = "The password is required")]
        public string NewPassword { get; set; }

        /// <summary>
        /// This constructor is only for serialization
        /// </summary>
        [Obsolete("This constructor is only for serialization")]
        public ChangeUserAccountPasswordRequest() { }

        /// <summary>
        /// This overload leaves CurrentPassword null. The userId is stored without any range check
        /// here.
        /// </summary>
        public ChangeUserAccountPasswordRequest(int userId, string newPassword)
        {
            if (string.IsNullOrWhiteSpace(newPassword)) { throw new ArgumentNullException(nameof(newPassword)); }

            this.UserId = userId;
            this.NewPassword = newPassword;
        }

        /// <summary>
        /// Chaining to the two-argument constructor runs the newPassword check first, so a blank
        /// new password throws before CurrentPassword is set.
        /// </summary>
        public ChangeUserAccountPasswordRequest(int userId, string newPassword, string currentPassword) : this(userId, newPassword)
        {
            this.CurrentPassword = currentPassword;
        }
    }
}
