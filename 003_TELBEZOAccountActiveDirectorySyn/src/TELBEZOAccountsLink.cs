/*
 * Connects the Active Directory sync tool to the account web services. It validates a
 * company-admin login, loads the saved group and user dataset, exports that dataset as a
 * bulk-import spreadsheet for upload, and fetches product version and download info. Data moves
 * through an import in this order: StartImportUsers saves the dataset as XML with SaveDataToFile,
 * then GenerateExportXls fills a workbook from an embedded template. AddHeaderRowToSheet adds
 * Active Directory attributes to each user's row, the bytes are uploaded, and the export folder is
 * deleted. LoadGroupsAndUsers reads the same Common.ConfigFilePath that SaveDataToFile writes, so
 * edits saved by one run are loaded by the next.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.ActiveDirectory;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

using SpreadsheetGear;

using TELBEZO.Account.ActiveDirectory;
using TELBEZO.Account.Data.Models;
using TELBEZO.Accounts.Shared.Models;
using TELBEZO.Util.ActiveDirectoryTools;
using TELBEZO.Util.LoggingTools;

namespace TELBEZO.Account.ActiveDirectory.Synchronizer
{
    internal class TELBEZOAccountsLink
    {
        /// <summary>
        /// Returns true and the user id only when the proxy call completes; any exception becomes
        /// false, with the exception message in errorMessage.
        /// </summary>
        internal static bool TryValidateLogin(string email, string password, out Guid telbezoUserId, out string errorMessage)
        {
            // Both out values are set before the try so that the failure path returns Guid.Empty
            // and an empty message, not unassigned values.
            telbezoUserId = Guid.Empty;
            errorMessage = string.Empty;

            try
            {
                // The proxy is built with telbezoUserId while it is still Guid.Empty, because no
                // user is known until the login succeeds.
                var proxy = new TELBEZO.Account.WebAPI.Client.Proxies.UserAccountProxy(Common.GetStringResource316(), telbezoUserId);

                var request = new TELBEZO.Account.Data.Requests.ValidateUserAccountLoginRequest();
                request.Email = email;
                request.Password = password;
                // Asks the service to accept the login only for a company admin account.
                request.MustBeCompanyAdmin = true;
                telbezoUserId = proxy.ValidateLogin(request);

                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return false;
        }


        /// <summary>
        /// Rejects an empty user id, then builds a dataset initialized from a string resource and
        /// overlays the saved XML if the config file exists.
        /// </summary>
        internal static ADGroupsAndUsersDS LoadGroupsAndUsers(Guid telbezoUserId, EventLoggingDSFunctions logger, ActiveDirectorySyncSettings syncSettings)
        {
            if (telbezoUserId == Guid.Empty)
            {
                throw new ArgumentNullException("telbezoUserId");
            }

            string FUNCTION = "TELBEZOAccountsLink.LoadDataForCompanyAdmin: ";

            string methodName = "";

            methodName = "LoadDataForAdmin";

            Common.LogEvent(SeverityLevel.Informational, methodName, FUNCTION, logger);

            var proxy = new TELBEZO.Account.WebAPI.Client.Proxies.CompanyAccountProxy(Common.GetStringResource316(), telbezoUserId);

            ADGroupsAndUsersDS data = new ADGroupsAndUsersDS();
            data.Initialize(Common.GetStringResource76());
            // On a first run there is no file, so the caller gets the freshly initialized dataset
            // with no saved rows.
            if (File.Exists(Common.ConfigFilePath))
            {
                data.ReadXml(Common.ConfigFilePath);
                // AcceptChanges marks the loaded rows as unchanged, so later edits by the caller
                // are the only pending changes in the dataset.
                data.AcceptChanges();
            }
            data.AcceptChanges();

            methodName = "LoadDataForAdmin";

            Common.LogEvent(SeverityLevel.Informational, methodName, FUNCTION, logger);

            return data;
        }


        /// <summary>
        /// Being async void, a failure here cannot be caught by the caller; it is logged, and is
        /// rethrown only when a synchronization context is present to receive it.
        /// </summary>
        internal static async void StartImportUsers(Guid telbezoUserId, ADGroupsAndUsersDS dataWithUpdates, EventLoggingDSFunctions logger, bool headless)
        {
            string FUNCTION = "TELBEZOAccountsLink.UpdateDataForCompanyAdmin: ";

            try
            {
                if (telbezoUserId == Guid.Empty)
                {
                    throw new ArgumentNullException("telbezoUserId");
                }

                if (dataWithUpdates == null)
                {
                    throw new ArgumentNullException("dataWithUpdates");
                }

                // Saves the dataset before exporting, so the next LoadGroupsAndUsers sees these
                // edits even if the export or the upload fails.
                SaveDataToFile(dataWithUpdates);

                byte[] fileBytes = GenerateExportXls(dataWithUpdates, logger);

                var proxy = new TELBEZO.Account.WebAPI.Client.Proxies.CompanyAccountProxy(Common.GetStringResource316(), telbezoUserId);
                // Send to endpoint.
                var client = new TELBEZO.Accounts.Api.Client.AccountsClient(Common.GetAuthenticationTools(), AccountsEnvironment.Accounts);
                // In headless mode Wait blocks until the upload finishes and raises any failure as
                // an AggregateException, which the catch below logs. With a UI, the upload is
                // awaited and ConfigureAwait(true) resumes on the captured context.
                if (headless)
                {
                    client.Users.ImportAsync(fileBytes).Wait();
                }
                else
                {
                    await client.Users.ImportAsync(fileBytes).ConfigureAwait(true);
                }
            }
            catch (Exception ex)
            {
                string message = String.Format("There was an error syncronizing the accounts. Error is: {0}", ex.Message);
                Common.LogEvent(SeverityLevel.Error, message, FUNCTION, logger);
                if (System.Threading.SynchronizationContext.Current != null)
                {
                    throw;
                }
            }
            finally
            {
                // Runs after success or failure and removes the timestamped workbook copies that
                // GenerateExportXls wrote to disk.
                DeleteBulkExportSheetsFolder();
            }
        }

        /// <summary>
        /// Fills worksheet 0 with one row per user and worksheet 1 with one row per group, both
        /// starting at row 1, and returns the workbook as Open XML bytes.
        /// </summary>
        private static byte[] GenerateExportXls(ADGroupsAndUsersDS dataWithUpdates, EventLoggingDSFunctions logger)
        {
            if (dataWithUpdates == null)
            {
                throw new ArgumentNullException("dataWithUpdates");
            }

            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            // Open a spreadsheet package using SG
            using (var template = Assembly.GetExecutingAssembly().GetManifestResourceStream("TELBEZO.Account.ActiveDirectory.Synchronizer.Resources.AccountBulkImportAdServerSchema.xlsx"))
            {
                var workbook = Factory.GetWorkbookSet().Workbooks.OpenFromStream(template);

                string documentFolderPath = Path.Combine(Environment.ExpandEnvironmentVariables("%APPDATA%"), "TELBEZO Data", "AD Sync", "FullSyncExport");
                Directory.CreateDirectory(documentFolderPath);

                // This first copy is saved before any rows are filled, so it holds only the
                // template contents.
                workbook.SaveAs(Path.Combine(documentFolderPath, "TELBEZOAccountsBulkImportADServerSchema" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xlsx"), FileFormat.OpenXMLWorkbook);

                var worksheet = workbook.Worksheets[0];

                // Row counter for the users sheet; it advances even when a user fails, so each
                // user keeps its own row and a failed user leaves that row unwritten.
                int index = 1;

                var adFunctions = Common.GetDirectoryFunctions();

                var allGroups = dataWithUpdates.CTCADGroup;

                var allGroupUser = dataWithUpdates.GroupUserLookup;

                // Fill each row
                foreach (var telbezoUser in dataWithUpdates.TELBEZOUser)
                {
                    try
                    {
                        // Joins the lookup table to the group table. For example, lookup rows with
                        // GroupIDs 5 and 9 for this user give the display names of groups 5 and 9.
                        var groupIds = (from o in allGroupUser
                                        where o.UserID == telbezoUser.ID
                                        select o.GroupID).ToList();
                        var adGroupNames = (from o in allGroups
                                            where groupIds.Contains(o.ID)
                                            select o.DisplayName).ToList();

                        AddHeaderRowToSheet(worksheet, index, telbezoUser, adFunctions, adGroupNames);
                    }
                    catch (Exception ex)
                    {
                        // A failure for one user, including the wrapped AD error from
                        // AddHeaderRowToSheet, is logged under that user's display name and does
                        // not stop the export.
                        logger.AddEvent(SeverityLevel.Error, ex.Message, telbezoUser.DisplayName);
                    }
                    index++;
                }

                // Set Group worksheet.
                var groupWorksheet = workbook.Worksheets[1];
                int groupIndex = 1;
                foreach (var group in dataWithUpdates.CTCADGroup)
                {
                    try
                    {
                        groupWorksheet.Range[groupIndex, 1].Value = group.DisplayName;
                        groupWorksheet.Range[groupIndex, 2].Value = group.Description;
                        groupWorksheet.Range[groupIndex, 3].Value = group.ADSystemID;
                        // The fourth column is set to true for every group row.
                        groupWorksheet.Range[groupIndex, 4].Value = true;
                    }
                    catch (Exception ex)
                    {
                        logger.AddEvent(SeverityLevel.Error, ex.Message, group.DisplayName);
                    }

                    groupIndex++;
                }

                // The returned bytes hold both filled sheets; the second SaveAs below only writes
                // a copy to disk.
                byte[] document = workbook.SaveToMemory(FileFormat.OpenXMLWorkbook);

                // Output the file to a folder.
                workbook.SaveAs(Path.Combine(documentFolderPath, "TELBEZOAccountsBulkImportADServerSchema" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xlsx"), FileFormat.OpenXMLWorkbook);

                return document;
            }
        }

        /// <summary>
        /// Recursively deletes the export folder. The path must match the one built in
        /// GenerateExportXls, or the copies written there are left behind.
        /// </summary>
        private static void DeleteBulkExportSheetsFolder()
        {
            string documentFolderPath = Path.Combine(Environment.ExpandEnvironmentVariables("%APPDATA%"), "TELBEZO Data", "AD Sync", "FullSyncExport");
            if (Directory.Exists(documentFolderPath))
            {
                // Delete everything
                Directory.Delete(documentFolderPath, true);
            }
        }

        /// <summary>
        /// Writes one user's data row at the given index, combining dataset fields with attributes
        /// read live from Active Directory.
        /// </summary>
        private static void AddHeaderRowToSheet(IWorksheet worksheet, int index, ADGroupsAndUsersDS.TELBEZOUserRow telbezoUser, TELBEZO.Util.ActiveDirectoryTools.ActiveDirectoryFunctions adFunctions, List<string> adGroupNames)
        {
            if (worksheet == null)
            {
                throw new ArgumentNullException(nameof(worksheet));
            }

            if (telbezoUser == null)
            {
                throw new ArgumentNullException(nameof(telbezoUser));
            }

            // Get AD User
            bool isEnabled = true;
            string mobilePhone = string.Empty;
            string title = string.Empty;
            try
            {
                var domain = adFunctions.GetDomainBySID(telbezoUser.ADDomainSystemID);
                string path = string.Empty;
                DirectoryEntry searcher = null;
                var adUser = adFunctions.FindUserInDomain(domain, telbezoUser.ADSamAccountName, telbezoUser.ADSystemID, ref path, ref searcher);
                if (adUser != null)
                {
                    isEnabled = !(adFunctions.IsUserDisabled(adUser));
                    var entry = adUser.GetUnderlyingObject() as DirectoryEntry;
                    if (entry != null)
                    {
                        // Only the first value of the attribute is used, and only when it exists
                        // and is not blank.
                        if (entry.Properties.Contains("mobile") && entry.Properties["mobile"].Count > 0 && entry.Properties["mobile"][0] != null && !string.IsNullOrWhiteSpace(entry.Properties["mobile"][0].ToString()))
                        {
                            mobilePhone = entry.Properties["mobile"][0].ToString();
                        }

                        if (entry.Properties.Contains("title") && entry.Properties["title"].Count > 0 && entry.Properties["title"][0] != null && !string.IsNullOrWhiteSpace(entry.Properties["title"][0].ToString()))
                        {
                            title = entry.Properties["title"][0].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Wraps any directory error with the user's display name so the caller's log entry
                // identifies the user.
                throw new Exception("Unable to load AD user information for user: " + telbezoUser.DisplayName + " with error:" + ex.Message, ex);
            }

            StringBuilder groupList = new StringBuilder();
            // Joins the names with ";" and no trailing separator. With ["A","B","C"],
            // totalGroupCount is 2, so "A;" and "B;" are appended, then "C", giving "A;B;C". An
            // empty list gives an empty string.
            int totalGroupCount = adGroupNames.Count - 1;
            int groupCount = 0;
            foreach (var groupName in adGroupNames)
            {
                if (totalGroupCount != groupCount)
                {
                    groupList.Append(groupName + ";");
                }
                else
                {
                    groupList.Append(groupName);
                }
                groupCount++;
            }

            // Columns: 1 email, 2 first name, 3 last name, 4 description, 5 title, 6 mobile, 7
            // enabled, 8 groups, 10 AD system id, 11 always true; column 9 is not written.
            worksheet.Range[index, 1].Value = telbezoUser.EmailAddress;
            worksheet.Range[index, 2].Value = telbezoUser.FirstName;
            worksheet.Range[index, 3].Value = telbezoUser.LastName;
            worksheet.Range[index, 4].Value = telbezoUser.Description;
            worksheet.Range[index, 5].Value = title;
            worksheet.Range[index, 6].Value = mobilePhone;
            worksheet.Range[index, 7].Value = isEnabled;
            worksheet.Range[index, 8].Value = groupList.ToString();
            worksheet.Range[index, 10].Value = telbezoUser.ADSystemID;
            worksheet.Range[index, 11].Value = true;
        }

        /// <summary>
        /// Writes the whole dataset as XML to the config file, first creating the data folder if it
        /// is missing.
        /// </summary>
        private static void SaveDataToFile(ADGroupsAndUsersDS dataWithUpdates)
        {
            if (dataWithUpdates == null)
            {
                throw new ArgumentNullException("dataWithUpdates");
            }

            if (!Directory.Exists(Common.DataFolderPath))
            {
                Directory.CreateDirectory(Common.DataFolderPath);
            }

            dataWithUpdates.WriteXml(Common.ConfigFilePath);
        }

        /// <summary>
        /// Sends the locally reported product version to the app service and returns the service's
        /// answer; Guid.Empty is passed because no login is required.
        /// </summary>
        internal static ProductVersionInfo CheckProductVersion()
        {
            ProductVersion version = Common.GetProductVersion();

            var proxy = new TELBEZO.Account.WebAPI.Client.Proxies.AppProxy(Common.GetStringResource316(), Guid.Empty);
            ProductVersionInfo updateBuildInfo = proxy.CheckVersion(version);

            return updateBuildInfo;
        }

        /// <summary>
        /// Asks the app service for product download info, with no user id.
        /// </summary>
        internal static ProductDownloadInfo GetProductDownloadInfo()
        {
            var proxy = new TELBEZO.Account.WebAPI.Client.Proxies.AppProxy(Common.GetStringResource316(), Guid.Empty);
            ProductDownloadInfo downloadInfo = proxy.GetDownloadInfo();

            return downloadInfo;
        }
    }
}
