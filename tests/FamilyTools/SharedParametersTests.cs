/*
 * Exercises the shared parameters model directly, without the window. It parses the tab-separated
 * GROUP and PARAM lines, writes them back as text, merges one set into another with conflict
 * detection, and refuses files that do not load. The last test reads a family's version through
 * the static RevitFileVersion, the same state the detector tests use.
 */
using System;
using System.IO;
using System.Linq;
using TELBEZO.RET.Common;
using TELBEZO.Revit.SharedParametersFileTools;
using Xunit;

namespace Program.Tests.FamilyTools
{
    /// <summary>
    /// The rules of the shared parameters file that the merge tool rests on, and the version read from a family.
    /// </summary>
    [Collection("Process environment")] // RevitFileVersion is static, and the detector tests read through it too.
    public class SharedParametersTests
    {
        /// <summary>
        /// Two groups, with ids 7 and 9. After the type and an empty category, a PARAM line gives
        /// the group id, then visible, description, user-modifiable and hide-when-no-value. So
        /// Width is hidden, has the tooltip Tip, is not modifiable and is hidden when empty. The
        /// last line repeats Width's GUID in group 9, a duplicate entry.
        /// </summary>
        private const string File2Groups = "*GROUP\tID\tNAME\r\nGROUP\t7\tIdentity\r\nGROUP\t9\tFire\r\n"
            + "PARAM\t11111111-1111-1111-1111-111111111111\tWidth\tLENGTH\t\t7\t0\tTip\t0\t1\r\n"
            + "PARAM\t22222222-2222-2222-2222-222222222222\tRating\tTEXT\t\t9\t1\t\t1\r\n"
            + "PARAM\t11111111-1111-1111-1111-111111111111\tWidth\tLENGTH\t\t9\r\n";

        private static SharedParameters Load(string text, bool duplicates = true)
        {
            // The duplicates flag is set before LoadFromText, so it governs which lines loading
            // keeps.
            var set = new SharedParameters { TELBEZOAllowDuplicateEntries = duplicates };
            set.LoadFromText(text);
            return set;
        }

        [Fact]
        public void A_file_keeps_its_groups_and_flags_through_saving_and_duplicates_can_be_skipped()
        {
            var set = Load(File2Groups);
            var width = set.Parameters.First();
            Assert.Equal(new[] { "Identity", "Fire" }, set.Groups.Select(g => g.Name));
            Assert.Equal(new object[] { "Identity", false, "Tip", false, true }, new object[] { width.Group, width.Visible, width.TooltipText, width.UserModifiable, width.HideWhenNoValue });

            var again = Load(set.SerializeToText());
            // Serialising, reloading and serialising again gives the same text, and the duplicate
            // Width entry survives the round trip, leaving three parameters.
            Assert.Equal(set.SerializeToText(), again.SerializeToText());
            Assert.Equal(3, again.Parameters.Count);
            // With duplicates refused, the second Width line is dropped and the first one read is
            // kept.
            Assert.Equal(new[] { "Width", "Rating" }, Load(File2Groups, duplicates: false).Parameters.Select(p => p.Name));
        }

        [Fact]
        public void Merging_matches_same_definitions_adds_new_ones_and_reports_each_kind_of_conflict()
        {
            var into = Load("GROUP\t1\tIdentity\r\nPARAM\t11111111-1111-1111-1111-111111111111\tWidth\tLENGTH\t\t1\r\nPARAM\t22222222-2222-2222-2222-222222222222\tCost\tNUMBER\t\t1\r\n", duplicates: false);
            // Width matches INTO by both GUID and name, and Price shares Cost's GUID under another
            // name. cost has a new GUID and differs from Cost only in letter case. Rating is new,
            // and Skipped is new but excluded from the merge below.
            var from = Load("GROUP\t4\tFire\r\nPARAM\t11111111-1111-1111-1111-111111111111\tWidth\tLENGTH\t\t4\r\n"
                + "PARAM\t22222222-2222-2222-2222-222222222222\tPrice\tNUMBER\t\t4\r\nPARAM\t33333333-3333-3333-3333-333333333333\tcost\tNUMBER\t\t4\r\n"
                + "PARAM\t44444444-4444-4444-4444-444444444444\tRating\tTEXT\t\t4\r\nPARAM\t55555555-5555-5555-5555-555555555555\tSkipped\tTEXT\t\t4\r\n");
            from.Parameters.Last().Merge = false;
            var conflicts = new ParameterConflictCollection();

            into.Merge(from, ref conflicts);

            // Conflicts come in the order of FROM's lines, and cost against Cost shows that names
            // are compared without regard to case.
            Assert.Equal(new[] { "The same GUID has another name or data type.", "The same name has another GUID." }, conflicts.Select(c => c.ConflictDescription));
            Assert.All(conflicts, c => Assert.Equal("Cost", c.MergeInto.Name));
            Assert.Equal("Width", into.GetParametersOfMergeType(ParameterMergeMode.Matched).Single().Name);
            var added = into.GetParametersOfMergeType(ParameterMergeMode.Added).Single();
            // The added parameter keeps its FROM group, and that group is appended to INTO's
            // groups after Identity.
            Assert.Equal(new[] { "Rating", "Fire" }, new[] { added.Name, added.Group });
            Assert.Equal(new[] { "Identity", "Fire" }, into.Groups.Select(g => g.Name));
        }

        [Fact]
        public void A_malformed_or_missing_file_does_not_load()
        {
            string folder = FamilyFiles.NewFolder();
            // The three texts are a parameter in group 3 with no GROUP line defining it, a GUID
            // that does not parse, and a GROUP line without its fields.
            foreach (var text in new[] { "PARAM\t11111111-1111-1111-1111-111111111111\tWidth\tLENGTH\t\t3\r\n", "GROUP\t1\tA\r\nPARAM\tnot-a-guid\tWidth\tLENGTH\t\t1\r\n", "GROUP\r\n" })
            {
                File.WriteAllText(Path.Combine(folder, "bad.txt"), text);
                Assert.False(new SharedParameters { FileName = Path.Combine(folder, "bad.txt") }.LoadFromFile());
            }
            Assert.False(new SharedParameters { FileName = Path.Combine(folder, "missing.txt") }.LoadFromFile());
        }

        [Fact]
        public void A_family_without_a_format_line_takes_its_version_from_the_build_line()
        {
            // Setting LongFileName points the static reader at this family. Its header has no
            // Format line, so the version 2017 comes from the build line, and the stamp
            // 20160606_1515 gives 6 June 2016 at 15:15.
            RevitFileVersion.LongFileName = FamilyFiles.Family(Path.Combine(FamilyFiles.NewFolder(), "Old.rfa"), "Worksharing: Not enabled\r\nAutodesk Revit 2017 (Build: 20160606_1515(x64))\r\n");
            Assert.Equal("2017", RevitFileVersion.BuildVersion);
            Assert.Equal(new DateTime(2016, 6, 6, 15, 15, 0), RevitFileVersion.BuildDate);
        }
    }
}
