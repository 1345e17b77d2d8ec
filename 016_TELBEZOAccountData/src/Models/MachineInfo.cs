namespace TELBEZO.Account.Data.Models
{
        /// <summary>
        /// represents the information about the machine a user uses when logging into an application
        /// </summary>
        public class MachineInfo
        {
                /// <summary>
                /// Gets or sets the name.
                /// </summary>
                public string Name { get; set; }

                /// <summary>
                /// Gets or sets the domain name.
                /// </summary>
                public string DomainName { get; set; }

                /// <summary>
                /// Gets or sets the ip address.
                /// </summary>
                public string IpAddress { get; set; }

                /// <summary>
                /// Gets or sets the (MachineUser) username.
                /// </summary>
                public string UserName { get; set; }

                /// <summary>
                /// Returns a <see cref="System.String" /> that represents this instance.
                /// </summary>
                /// <returns>
                /// A <see cref="System.String" /> that represents this instance.
                /// </returns>
                public override string ToString()
                {
                        // Only the machine name is shown. A null Name yields null rather than an
                        // empty string, and the domain, IP address and user name never appear in
                        // the text.
                        return Name;
                }
        }
}
