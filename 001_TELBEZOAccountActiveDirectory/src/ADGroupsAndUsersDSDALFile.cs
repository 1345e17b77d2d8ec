/*
 * Saves a typed DataSet of AD groups, TELBEZO users and group-user memberships to an XML file and
 * reads it back. Save prunes groups and memberships flagged as deleted from AD, disabled in AD or
 * deleted manually. It disables flagged users instead of removing them, resets the change flags on
 * every remaining row and accepts the changes before writing. Load builds a new, initialized
 * DataSet when the file is missing. Otherwise it reads the XML and clears all change flags and
 * pending row states, so a loaded file starts with nothing to sync.
 */
using System;

namespace TELBEZO.Account.ActiveDirectory
{
    public class ADGroupsAndUsersDSDALFile
    {
        public static string GetDefaultFileName()
        {
            return System.IO.Path.Combine(Common.GetProgramDataFolder(), "Initial.xml");
        }

        public static void Save(ADGroupsAndUsersDS adGroupsAndUsersDS, string fileName)
        {
            if (adGroupsAndUsersDS == null)
            {
                throw new ArgumentNullException("adGroupsAndUsersDS");
            }

            if (String.IsNullOrWhiteSpace(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            // Creates the target folder when it is missing, so that WriteXml can create the file.
            if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(fileName)))
            {
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(fileName));
            }

            foreach (ADGroupsAndUsersDS.CTCADGroupRow group in adGroupsAndUsersDS.CTCADGroup.Select())
            {
                if (group.ChangeStatesEnum.HasFlag(ChangeStates.DeletedFromAD) ||
                    group.ChangeStatesEnum.HasFlag(ChangeStates.DisabledInAD) ||
                    group.ChangeStatesEnum.HasFlag(ChangeStates.DeletedManually))
                {
                    // Delete on a row that is already Added removes it outright, and on any other
                    // row only marks it; AcceptChanges below then removes the marked rows. The
                    // loops walk Select()'s copy of the rows, as the table loses the Added ones.
                    group.Delete();
                    continue;
                }

                group.ChangeStatesEnum = ChangeStates.Unchanged;
            }

            // The table is walked directly, not through Select(), because this loop only edits
            // rows and never deletes them.
            foreach (ADGroupsAndUsersDS.TELBEZOUserRow user in adGroupsAndUsersDS.TELBEZOUser)
            {
                if (user.ChangeStatesEnum.HasFlag(ChangeStates.DeletedFromAD) ||
                    user.ChangeStatesEnum.HasFlag(ChangeStates.DisabledInAD))
                {
                    // Users are kept in the file and only lose their account, so their memberships
                    // and data survive a later re-enable.
                    user.IsTELBEZOAccountEnabled = false;
                }

                // Every user is reset, flagged ones included, so no flag is written to the file.
                user.ChangeStatesEnum = ChangeStates.Unchanged;
            }

            foreach (ADGroupsAndUsersDS.GroupUserLookupRow groupUserLookup in adGroupsAndUsersDS.GroupUserLookup.Select())
            {
                // The memberships of a group deleted above were deleted with it.
                if (groupUserLookup.RowState == System.Data.DataRowState.Deleted)
                {
                    continue;
                }

                if (groupUserLookup.ChangeStatesEnum.HasFlag(ChangeStates.DeletedFromAD) ||
                    groupUserLookup.ChangeStatesEnum.HasFlag(ChangeStates.DisabledInAD) ||
                    groupUserLookup.ChangeStatesEnum.HasFlag(ChangeStates.DeletedManually))
                {
                    groupUserLookup.Delete();
                    continue;
                }

                groupUserLookup.ChangeStatesEnum = ChangeStates.Unchanged;
            }

            // This commits the deletions, removing the marked rows, and turns every remaining row
            // Unchanged, so the XML holds the plain current data.
            adGroupsAndUsersDS.AcceptChanges();

            adGroupsAndUsersDS.WriteXml(fileName);
        }

        public static ADGroupsAndUsersDS Load(string fileName)
        {
            if (String.IsNullOrWhiteSpace(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            if (!System.IO.File.Exists(fileName))
            {
                ADGroupsAndUsersDS ds1 = new ADGroupsAndUsersDS();
                // On a first run there is no file, and the DataSet comes from Initialize with the
                // sync settings name instead.
                ds1.Initialize(Common.GetSyncSettingsName());
                return ds1;
            }

            ADGroupsAndUsersDS ds = new ADGroupsAndUsersDS();
            // Rows read here count as added. The flags are reset first, and AcceptChanges at the
            // end then makes those resets part of the committed state.
            ds.ReadXml(fileName);
            foreach (ADGroupsAndUsersDS.CTCADGroupRow group in ds.CTCADGroup)
            {
                group.ChangeStatesEnum = ChangeStates.Unchanged;
            }
            foreach (ADGroupsAndUsersDS.TELBEZOUserRow user in ds.TELBEZOUser)
            {
                user.ChangeStatesEnum = ChangeStates.Unchanged;
            }
            foreach (ADGroupsAndUsersDS.GroupUserLookupRow groupUserLookup in ds.GroupUserLookup)
            {
                groupUserLookup.ChangeStatesEnum = ChangeStates.Unchanged;
            }
            ds.AcceptChanges();

            return ds;
        }
    }
}
