using System;
using System.ComponentModel.DataAnnotations;
using TELBEZO.Account.Data.Attributes;

namespace TELBEZO.Account.Data.Models
{
        /// <summary>
        /// A class representing the record of a user logging into an application
        /// </summary>
        public class Session
        {
                #region Properties

                /// <summary>
                /// Gets or sets the pk id
                /// </summary>
                /// <value>The id</value>
                [RequiredId]
                public int Id { get; set; }

                /// <summary>
                /// Gets or sets the guid
                /// </summary>
                public Guid GUID { get; set; }

                /// <summary>
                /// Gets or sets the FK ID for the product this session was started with.
                /// </summary>
                /// <value>The product ID</value>
                public int? ProductId { get; set; }

                /// <summary>
                /// Gets or sets the product version
                /// </summary>
                public ProductVersion ProductVersion { get; set; }

                /// <summary>
                /// Gets or sets the id of the company.
                /// </summary>
                [RequiredId]
                public int CompanyId { get; set; }

                /// <summary>
                /// Gets or sets the guid of the company.
                /// </summary>
                public Guid CompanyGUID { get; set; }

                /// <summary>
                /// Gets or sets the name of the company.
                /// </summary>
                public string CompanyName { get; set; }

                /// <summary>
                /// Gets or sets the id of the user.
                /// </summary>
                [RequiredId]
                public int UserId { get; set; }

                /// <summary>
                /// Gets or sets the guid of the user.
                /// </summary>
                public Guid UserGUID { get; set; }

                /// <summary>
                /// Gets or sets the email of the user.
                /// </summary>
                public string UserEmail { get; set; }

                /// <summary>
                /// Gets or sets the name of the TCD workstation this session belongs to.
                /// </summary>
                /// <value>The machine name.</value>
                [StringLength(50, ErrorMessage = "The machine name must be less than 50 characters long")]
                public string MachineName { get; set; }

                /// <summary>
                /// Gets or sets the string that represents the domain name for the machine information.
                /// </summary>
                [StringLength(50, ErrorMessage = "The machine domain name must be less than 50 characters long")]
                public string MachineDomainName { get; set; }

                /// <summary>
                /// Gets or sets the string that represents the IP address for the machine information
                /// </summary>
                [StringLength(50, ErrorMessage = "The machine IP address must be less than 50 characters long")]
                public string MachineIPAddress { get; set; }

                /// <summary>
                /// Gets or sets the string that represents the machine's username from the machine information
                /// </summary>
                [StringLength(50, ErrorMessage = "The machine user name must be less than 50 characters long")]
                public string MachineUserName { get; set; }

                /// <summary>
                /// Gets or sets the date the record started.
                /// </summary>
                public DateTime StartDate { get; set; }

                #endregion

                #region Constructors

                /// <summary>
                /// Initializes a new instance of the <see cref="Session" /> class.
                /// </summary>
                [Obsolete("This constructor is only for serialization")]
                public Session()
                {
                        // The parameterless constructor also stamps the start time, so a Session
                        // created for serialization still gets a UTC start date even if the
                        // payload carries none; a deserializer that sets StartDate afterwards
                        // overwrites this value.
                        StartDate = DateTime.UtcNow;
                }

                /// <summary>
                /// Initializes a new instance of the <see cref="Session" /> class.
                /// </summary>
                /// <param name="appId">The ID of the app the user logged into.</param>
                /// <param name="appVersion">The ID of the app version the user logged into.</param>
                /// <param name="userId">The user ID.</param>
                /// <param name="companyId">Company ID.</param>
                /// <param name="machineInfo">Information about the machine the user running the app is using.</param>
                public Session(int? appId, ProductVersion appVersion, int userId, int companyId, MachineInfo machineInfo)
                : this(appId, appVersion, userId, companyId, machineInfo?.Name, machineInfo?.DomainName, machineInfo?.IpAddress, machineInfo?.UserName)
                {
                }

                /// <summary>
                /// Initializes a new instance of the <see cref="Session" /> class.
                /// </summary>
                /// <param name="appId">The ID of the app the user logged into.</param>
                /// <param name="appVersion">The ID of the app version the user logged into.</param>
                /// <param name="userId">The user ID.</param>
                /// <param name="companyId">Company ID.</param>
                /// <param name="machineName">Name of the machine.</param>
                /// <param name="machineDomainName">Name of the machine domain.</param>
                /// <param name="machineIpAddress">Name of the machine ip address.</param>
                /// <param name="machineUserName">User name of the machine.</param>
                public Session(int? appId, ProductVersion appVersion, int userId, int companyId, string machineName = null, string machineDomainName = null, string machineIpAddress = null, string machineUserName = null)
                {
                        // The start time is taken in UTC when the object is built, not when it is
                        // saved, so any delay before persisting is not reflected in StartDate.
                        // Callers that compare it with local times must convert first.
                        StartDate = DateTime.UtcNow;

                        // ProductId stays nullable, so a session can be recorded without a
                        // product. The user and company ids are plain ints and are not checked
                        // here; a zero passes through the constructor and is left for the
                        // RequiredId validation to catch.
                        ProductId = appId;
                        UserId = userId;
                        CompanyId = companyId;
                        // The version object is stored as given, with no null check, so a session
                        // may carry a product id but no version.
                        ProductVersion = appVersion;
                        // The machine values are assigned without trimming or length checks. A
                        // name longer than 50 characters is accepted here and fails only when the
                        // StringLength attributes are validated. When the MachineInfo overload
                        // receives a null machineInfo, all four values arrive here as null.
                        SetMachineInfo(machineName, machineDomainName, machineIpAddress, machineUserName);
                }

                /// <summary>
                /// This keeps the four machine fields together so that both public constructors
                /// assign them in one place. It never touches the ids or StartDate.
                /// </summary>
                private void SetMachineInfo(string machineName, string machineDomainName, string machineIpAddress, string machineUserName)
                {
                        MachineName = machineName;
                        MachineDomainName = machineDomainName;
                        MachineIPAddress = machineIpAddress;
                        MachineUserName = machineUserName;
                }

                #endregion
        }
}
