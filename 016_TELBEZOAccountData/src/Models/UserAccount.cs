/*
 * Models an account on top of UserAccountInfo, with display and validation attributes on the
 * editable fields. The public constructor seeds defaults: both password flags set, both timestamps
 * at the current UTC time, the creator stored as adder and updater, and role 0. Several members
 * are computed from stored ones: Name falls back to Email, AccountStatus is a cast view of the
 * Status int, and IsCompanyAdmin tests RoleID. Localize converts UTC times into the account's
 * Timezone, and equality and hashing rest on Id alone plus the exact runtime type.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace TELBEZO.Account.Data.Models
{
    /// <summary>
    /// Represents a TELBEZO user account
    /// </summary>
    public class UserAccount : UserAccountInfo
    {

        #region Constructors

        /// <summary>
        /// This constructor is only provided for serialization, do not use
        /// </summary>
        [Obsolete("This constructor is only for serialization")]
        public UserAccount()
        {
            // Sets the same password flags and timestamps as the public constructor, but leaves
            // CompanyId, both creator ids and RoleID at their int default of zero.
            this.CanChangePassword = true;
            this.MustChangePassword = true;
            this.AddedDate = DateTime.UtcNow;
            this.UpdatedDate = DateTime.UtcNow;
        }

        /// <summary>
        /// Passes 0 and the email to UserAccountInfo. The creator is stored as both adder and
        /// updater, and RoleID 0 keeps IsCompanyAdmin false until a role is set.
        /// </summary>
        public UserAccount(string email, int companyId, int creatorUserId)
            : base(0, email)
        {
            this.CanChangePassword = true;
            this.MustChangePassword = true;
            this.AddedDate = DateTime.UtcNow;
            this.UpdatedDate = DateTime.UtcNow;
            this.CompanyId = companyId;
            this.AddedByUserID = creatorUserId;
            this.UpdatedByUserID = creatorUserId;
            this.RoleID = 0;
        }
        #endregion

        #region Properties

        [Display(Name = "CompanyID")]
        public int CompanyId { get; set; }
        [Display(Name = "Name")]
        public string Name {
            get{
                // Uses the names if either one is non-blank, joined by one space even when one
                // side is empty: FirstName "Ann" with LastName null gives "Ann " with a trailing
                // space. Email stands in only when both names are blank.
                if (!string.IsNullOrWhiteSpace(this.FirstName) || !string.IsNullOrWhiteSpace(this.LastName)) {
                    return this.FirstName + " " + this.LastName;
                }
                return this.Email;
            }
        }

        /// <summary>
        /// Only role id 1 counts here; the 0 set by the constructor does not.
        /// </summary>
        public bool IsCompanyAdmin { get { return RoleID == 1; } }
        public CompanyAccountInfo CompanyInfo {get;set; }

        [StringLength(50, ErrorMessage = "The first name must be less than 50 characters long")]
        [Display(Name = "First name")]
        [DisplayFormat(ConvertEmptyStringToNull = false)]
        public string FirstName { get; set; }

        [StringLength(50, ErrorMessage = "The last name must be less than 50 characters long")]
        [Display(Name = "Last name")]
        [DisplayFormat(ConvertEmptyStringToNull = false)]
        public string LastName { get; set; }

        [StringLength(255, ErrorMessage = "The description must be less than 255 characters long")]
        [Display(Name = "Description")]
        [DisplayFormat(ConvertEmptyStringToNull = false)]
        public string Description { get; set; }

        [Display(Name = "RoleID")]
        public int RoleID { get; set; }
        [Display(Name = "Role")]
        public Role Role { get; set; }

        [Display(Name = "Status")]
        public int Status { get; set; }
        [Display(Name = "Status")]
        public AccountStatus AccountStatus
        {
            // The cast does not check the enum's defined values, so any stored Status int
            // round-trips, including values that no AccountStatus member names.
            get { return (AccountStatus)this.Status; }
            set { this.Status = (int)value; }
        }

        [Display(Name = "Can change password")]
        public bool CanChangePassword { get; set; }

        [Display(Name = "Must change password")]
        public bool MustChangePassword { get; set; }

        [Display(Name = "Expiration date")]
        [DataType(DataType.DateTime)]
        public DateTime? ExpirationDate { get; set; }

        [Display(Name = "Added date")]
        [DataType(DataType.DateTime)]
        public DateTime AddedDate { get; set; }

        [Display(Name = "Updated date")]
        [DataType(DataType.DateTime)]
        public DateTime UpdatedDate { get; set; }

        public int AddedByUserID { get; set; }
        [Display(Name = "Added by")]
        public string AddedByUserEmail { get; set; }

        public int UpdatedByUserID { get; set; }
        [Display(Name = "Updated by")]
        public string UpdatedByUserEmail { get; set; }

        public string ADSystemID { get; set; }
        public string ADDomainSystemID { get; set; }
        public string ADSamAccountName { get; set; }

        public string Timezone { get; set; }
        [DataType(DataType.DateTime)]
        [Display(Name = "Last login date")]
        public DateTime? LastLoginDate { get; set; }
        #endregion

        /// <summary>
        /// Returns true if this user is associated with an active directory account
        /// </summary>
        /// <returns></returns>
        public bool IsInActiveDirectory()
        {
            // Only ADSamAccountName is checked; ADSystemID and ADDomainSystemID play no part in
            // the answer.
            return !String.IsNullOrWhiteSpace(this.ADSamAccountName);
        }

        #region Localization operations
        public DateTime Localize(DateTime dateTime)
        {
            TimeZoneInfo telbezoTz = null;
            // A null or unknown Timezone makes the lookup throw, and the catch then falls back to
            // the fixed id. Stored values must therefore be system time zone ids to take effect.
            try { 
                telbezoTz = TimeZoneInfo.FindSystemTimeZoneById(this.Timezone); 
            }
            catch { 
                telbezoTz = TimeZoneInfo.FindSystemTimeZoneById("US Eastern Standard Time"); 
            }
            
            // The input is treated as UTC; ConvertTimeFromUtc throws when its Kind is Local, and
            // an exception from the fallback lookup is not caught here.
            return TimeZoneInfo.ConvertTimeFromUtc(dateTime, telbezoTz);
        }
        #endregion

        #region ToString, GetHashCode
        public override string ToString()
        {
            return Name;
        }

        public override bool Equals(object obj)
        {
            // The exact runtime type is required, so an instance of a subclass never equals a
            // plain UserAccount, even when the Id is the same.
            if (obj == null || obj.GetType() != this.GetType())
            {
                return false;
            }
            else {
                return this.Id == ((UserAccount)obj).Id;
            }
        }

        public override int GetHashCode()
        {
            // Hashes only Id, matching Equals, so accounts that compare equal always produce the
            // same hash code.
            return this.Id.GetHashCode();
        }
        #endregion
    }
}
