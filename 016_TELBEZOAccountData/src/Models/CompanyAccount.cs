namespace TELBEZO.Account.Data.Models
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Contains all client specific information
    /// </summary>
    /// <remarks>
    /// This is the aggregate root for the client business context
    /// </remarks>
    public class CompanyAccount : CompanyAccountInfo
    {
        #region Public AccountStatus Property
        /// <summary>
        /// Gets or sets the account status
        /// </summary>
        /// <value>
        /// Account status
        /// </value>
        [Display(Name = "Status")]
        public int Status { get; set; }

        /// <summary>
        /// Gets or sets the account status as an <see cref="AccountStatus"/> enumeration member
        /// </summary>
        /// <value>
        /// A <see cref="AccountStatus"/> enumeration member
        /// </value>
        [Display(Name = "Status")]
        public AccountStatus AccountStatus { get { return (AccountStatus)this.Status; } set { this.Status = (int)value; } }
        #endregion

        #region Public Contact Details Properties
        /// <summary>
        /// Gets or sets the contact email address
        /// </summary>
        /// <value>
        /// Contact email address
        /// </value>
        [StringLength(255, ErrorMessage = "The email address must be less than 255 characters long")]
        [EmailAddress(ErrorMessage = "Invalid email address")]
        [Display(Name = "Email address")]
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets the description
        /// </summary>
        /// <value>
        /// Account description
        /// </value>
        [Display(Name = "Description")]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the account address line 1
        /// </summary>
        /// <value>
        /// Address line 1
        /// </value>
        [Display(Name = "Address 1")]
        public string Address1 { get; set; }

        /// <summary>
        /// Gets or sets the account address line 2
        /// </summary>
        /// <value>
        /// Address line 2
        /// </value>
        [Display(Name = "Address 2")]
        public string Address2 { get; set; }

        /// <summary>
        /// Gets or sets the city name
        /// </summary>
        /// <value>
        /// City name
        /// </value>
        [Display(Name = "City")]
        public string City { get; set; }

        /// <summary>
        /// Gets or sets the state or province name
        /// </summary>
        /// <value>
        /// State or province name
        /// </value>
        [Display(Name = "State or Provice")]
        public string StateOrProvince { get; set; }

        /// <summary>
        /// Gets or sets the country name
        /// </summary>
        /// <value>
        /// Country name
        /// </value>
        [Display(Name = "Country")]
        public string Country { get; set; }

        /// <summary>
        /// Gets or sets the contact postal code
        /// </summary>
        /// <value>
        /// Postal code
        /// </value>
        [Display(Name = "Postal code")]
        public string PostalCode { get; set; }

        /// <summary>
        /// Gets or sets contact phone number 1
        /// </summary>
        /// <value>
        /// Phone number 1
        /// </value>
        [Display(Name = "Phone 1")]
        [Phone(ErrorMessage = "Invalid phone number")]
        public string Phone1 { get; set; }

        /// <summary>
        /// Gets or sets contact phone number 2
        /// </summary>
        /// <value>
        /// Phone number 2
        /// </value>
        [Phone(ErrorMessage = "Invalid phone number")]
        [Display(Name = "Phone 2")]
        public string Phone2 { get; set; }

        /// <summary>
        /// Gets or sets contact fax number
        /// </summary>
        /// <value>
        /// Fax number
        /// </value>
        [Display(Name = "Fax")]
        [Phone(ErrorMessage = "Invalid fax number")]
        public string FaxNumber { get; set; }

        /// <summary>
        /// Gets or sets the contact website URL
        /// </summary>
        /// <value>
        /// Website URL
        /// </value>
        [Url(ErrorMessage = "Invalid Website URL")]
        [Display(Name = "Website URL")]
        public string WebsiteUrl { get; set; }
        #endregion

        #region Public Audit Properties
        /// <summary>
        /// Gets the id of the account creator
        /// </summary>
        /// <value>
        /// Id of the account creator
        /// </value>
        public Guid? AddedByUserID { get; set; }

        /// <summary>
        /// Gets the date the account was created
        /// </summary>
        /// <value>
        /// Account creation date
        /// </value>
        [Display(Name = "Added date")]
        public DateTime AddedDate { get; set; }

        /// <summary>
        /// Gets the id of the account updater
        /// </summary>
        /// <value>
        /// Id of the account updater
        /// </value>
        public Guid? UpdatedByUserID { get; set; }

        /// <summary>
        /// Gets the date the account updated
        /// </summary>
        /// <value>
        /// Account last update date
        /// </value>
        [Display(Name = "Updated date")]
        public DateTime UpdatedDate { get; set; }
        #endregion

        #region Public Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="CompanyAccount"/> class
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Obsolete("This constructor is only for serialization")]
        public CompanyAccount()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CompanyAccount"/> class
        /// </summary>
        /// <param name="name">Company name</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CompanyAccount(string name) : base(0, name)
        {
            // The base constructor runs before this check, so a null name has already been passed
            // to CompanyAccountInfo by the time it is rejected here. Whatever the base does with
            // it is not undone by the throw.
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            // Name is set again after the base constructor received the same value. Only a
            // non-null name reaches this assignment.
            this.Name = name;
        }
        #endregion

        #region Public Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // ToString returns Name unchanged, so it is null for an instance built with the
            // parameterless constructor whose Name was never set.
            return this.Name;
        }

        /// <summary>
        /// Equality is identity by Id only, so two accounts with different contact or audit details
        /// but the same Id are equal. Every unsaved account built with the name constructor has Id
        /// 0, so all of them compare equal to each other.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            // The exact runtime type must match, so a CompanyAccountInfo or a derived type is
            // never equal to a CompanyAccount even with the same Id. This keeps Equals symmetric
            // across the hierarchy.
            if (obj == null || obj.GetType() != this.GetType())
            {
                return false;
            }

            return this.Id == ((CompanyAccount)obj).Id;
        }

        /// <summary>
        /// The hash uses only Id, matching Equals. If Id changes while the account sits in a hash
        /// set or dictionary key, the entry can no longer be found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }
        #endregion
    }
}
