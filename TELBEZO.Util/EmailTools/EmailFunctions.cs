using System;
using System.Configuration;
using System.Net.Configuration;
using System.Net.Mail;
using System.Text.RegularExpressions;

namespace TELBEZO.Util.EmailTools
{
    /// <summary>
    /// E-mail helpers: the address check, and sending a message through SMTP (System.Net.Mail).
    /// </summary>
    public class EmailFunctions
    {
        private static readonly Regex EmailAddressFormat = new Regex(@"^[^@\s""<>(),;:\\\[\]]+@([A-Za-z0-9-]+\.)+[A-Za-z0-9-]{2,}$", RegexOptions.CultureInvariant);

        /// <param name="emailServer">
        /// The SMTP server, <c>host</c> or <c>host:port</c>. A text that is no host name (a program's name, say)
        /// leaves the server to the program's configuration (<c>system.net/mailSettings/smtp</c>).
        /// </param>
        public EmailFunctions(string emailServer)
        {
            EmailServer = emailServer;
        }

        public string EmailServer { get; }

        /// <summary>
        /// Whether a text has the form of one e-mail address: name@domain.tld, without spaces.
        /// </summary>
        public bool IsEmailAddressOfValidFormat(string emailAddress)
        {
            return !string.IsNullOrWhiteSpace(emailAddress) && EmailAddressFormat.IsMatch(emailAddress.Trim());
        }

        /// <summary>
        /// Sends a plain-text message. The sender is the configured one (<c>mailSettings/smtp from</c>) or,
        /// without it, the recipient.
        /// </summary>
        public void SendEmail(string toAddress, string subject, string body)
        {
            if (!IsEmailAddressOfValidFormat(toAddress))
            {
                throw new ArgumentException("Not an e-mail address: " + toAddress, nameof(toAddress));
            }

            var configured = ConfigurationManager.GetSection("system.net/mailSettings/smtp") as SmtpSection;
            string from = string.IsNullOrWhiteSpace(configured?.From) ? toAddress : configured.From;
            using (var client = new SmtpClient())
            using (var message = new MailMessage(from, toAddress.Trim(), subject, body))
            {
                string host = EmailServer?.Trim() ?? string.Empty;
                int port = 0;
                int colon = host.LastIndexOf(':');
                if (colon > 0 && int.TryParse(host.Substring(colon + 1), out int parsedPort))
                {
                    port = parsedPort;
                    host = host.Substring(0, colon);
                }

                if (Uri.CheckHostName(host) != UriHostNameType.Unknown)
                {
                    client.Host = host;
                    if (port > 0)
                    {
                        client.Port = port;
                    }
                }

                client.Send(message);
            }
        }
    }
}
