using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace TELBEZO.Revit.SharedParametersFileTools
{
    /// <summary>
    /// How a parameter came into a merged set: it was there already, it was added from the merged file, or the
    /// merged file held the same parameter.
    /// </summary>
    public enum ParameterMergeMode
    {
        Existing,
        Added,
        Matched
    }

    /// <summary>
    /// A parameter of a Revit shared parameters file.
    /// </summary>
    public class TELBEZOSharedParameter
    {
        public Guid GUID { get; set; }

        public string Name { get; set; }

        public string DataType { get; set; }

        public string DataCategory { get; set; }

        /// <summary>
        /// The name of the parameter's group.
        /// </summary>
        public string Group { get; set; }

        public bool Visible { get; set; } = true;

        public string TooltipText { get; set; }

        public bool UserModifiable { get; set; } = true;

        public bool HideWhenNoValue { get; set; }

        public ParameterMergeMode MergeMode { get; set; }

        /// <summary>
        /// Whether a merge takes this parameter.
        /// </summary>
        public bool Merge { get; set; } = true;

        internal TELBEZOSharedParameter Copy() => (TELBEZOSharedParameter)MemberwiseClone();
    }

    public class SharedParameterGroup
    {
        public int ID { get; set; }

        public string Name { get; set; }

        public List<TELBEZOSharedParameter> Parameters { get; } = new List<TELBEZOSharedParameter>();
    }

    /// <summary>
    /// Two definitions that a merge cannot put in one file: the parameter of the merged file and the one it meets.
    /// </summary>
    public class ParameterConflict
    {
        public TELBEZOSharedParameter MergeFrom { get; set; }

        public TELBEZOSharedParameter MergeInto { get; set; }

        public string ConflictDescription { get; set; }
    }

    public class ParameterConflictCollection : List<ParameterConflict>
    {
    }

    /// <summary>
    /// The groups and parameters of Revit shared parameters files, read from and written to their tab-separated text:
    /// "GROUP id name" and "PARAM guid name datatype datacategory group visible description usermodifiable
    /// hidewhennovalue" lines, with '#' comments and '*' headers.
    /// </summary>
    public class SharedParameters
    {
        public List<SharedParameterGroup> Groups { get; } = new List<SharedParameterGroup>();

        /// <summary>
        /// The parameters, group by group.
        /// </summary>
        public List<TELBEZOSharedParameter> Parameters => Groups.SelectMany(g => g.Parameters).ToList();

        public string FileName { get; set; } = string.Empty;

        public bool HasFileName => !string.IsNullOrEmpty(FileName);

        /// <summary>
        /// When false, loading skips a parameter whose GUID is in the set already.
        /// </summary>
        public bool TELBEZOAllowDuplicateEntries { get; set; } = true;

        public void Clear()
        {
            Groups.Clear();
        }

        public bool LoadFromFile()
        {
            try
            {
                LoadFromText(File.ReadAllText(FileName));
                return true;
            }
            catch (Exception e) when (e is IOException || e is FormatException || e is IndexOutOfRangeException || e is KeyNotFoundException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Adds the groups and parameters of a file's text; a group takes the place of the group of the same name.
        /// </summary>
        public void LoadFromText(string text)
        {
            var groupsById = new Dictionary<string, SharedParameterGroup>();
            foreach (var line in text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                var fields = line.Split('\t');
                if (fields[0] == "GROUP")
                {
                    groupsById[fields[1]] = GroupNamed(fields[2]);
                }
                else if (fields[0] == "PARAM")
                {
                    var parameter = new TELBEZOSharedParameter
                    {
                        GUID = Guid.Parse(fields[1]),
                        Name = fields[2],
                        DataType = fields[3],
                        DataCategory = fields[4],
                        Group = groupsById[fields[5]].Name,
                        Visible = fields.Length <= 6 || fields[6] != "0",
                        TooltipText = fields.Length > 7 ? fields[7] : string.Empty,
                        UserModifiable = fields.Length <= 8 || fields[8] != "0",
                        HideWhenNoValue = fields.Length > 9 && fields[9] == "1",
                    };
                    if (TELBEZOAllowDuplicateEntries || Parameters.All(p => p.GUID != parameter.GUID))
                    {
                        groupsById[fields[5]].Parameters.Add(parameter);
                    }
                }
            }
        }

        private SharedParameterGroup GroupNamed(string name)
        {
            var group = Groups.FirstOrDefault(g => g.Name == name);
            if (group == null)
            {
                group = new SharedParameterGroup { ID = Groups.Count == 0 ? 1 : Groups.Max(g => g.ID) + 1, Name = name };
                Groups.Add(group);
            }
            return group;
        }

        public string SerializeToText()
        {
            var text = new StringBuilder();
            text.Append("# This is a Revit shared parameter file.\r\n# Do not edit manually.\r\n*META\tVERSION\tMINVERSION\r\nMETA\t2\t1\r\n*GROUP\tID\tNAME\r\n");
            foreach (var group in Groups)
            {
                text.Append("GROUP\t" + group.ID + "\t" + group.Name + "\r\n");
            }
            text.Append("*PARAM\tGUID\tNAME\tDATATYPE\tDATACATEGORY\tGROUP\tVISIBLE\tDESCRIPTION\tUSERMODIFIABLE\tHIDEWHENNOVALUE\r\n");
            foreach (var group in Groups)
            {
                foreach (var p in group.Parameters)
                {
                    text.Append(string.Join("\t", "PARAM", p.GUID.ToString("D", CultureInfo.InvariantCulture), p.Name, p.DataType, p.DataCategory, group.ID,
                        p.Visible ? "1" : "0", p.TooltipText, p.UserModifiable ? "1" : "0", p.HideWhenNoValue ? "1" : "0") + "\r\n");
                }
            }
            return text.ToString();
        }

        public void SortGroups(ListSortDirection direction)
        {
            Groups.Sort((a, b) => Compare(a.Name, b.Name, direction));
        }

        public void SortGroupParameters(ListSortDirection direction)
        {
            foreach (var group in Groups)
            {
                group.Parameters.Sort((a, b) => Compare(a.Name, b.Name, direction));
            }
        }

        private static int Compare(string a, string b, ListSortDirection direction)
        {
            int order = string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
            return direction == ListSortDirection.Ascending ? order : -order;
        }

        /// <summary>
        /// Adds the parameters of another set that the merge takes. A parameter of the same GUID and definition is
        /// matched; one of the same GUID with another name or data type, or of the same name with another GUID, is a
        /// conflict and is not added.
        /// </summary>
        public void Merge(SharedParameters from, ref ParameterConflictCollection conflicts)
        {
            foreach (var parameter in from.Parameters.Where(p => p.Merge))
            {
                var existing = Parameters;
                var sameGuid = existing.FirstOrDefault(p => p.GUID == parameter.GUID);
                var sameName = existing.FirstOrDefault(p => string.Equals(p.Name, parameter.Name, StringComparison.OrdinalIgnoreCase));
                if (sameGuid != null && sameGuid.Name == parameter.Name && sameGuid.DataType == parameter.DataType)
                {
                    sameGuid.MergeMode = ParameterMergeMode.Matched;
                }
                else if (sameGuid != null || sameName != null)
                {
                    conflicts.Add(new ParameterConflict
                    {
                        MergeFrom = parameter,
                        MergeInto = sameGuid ?? sameName,
                        ConflictDescription = sameGuid != null ? "The same GUID has another name or data type." : "The same name has another GUID.",
                    });
                }
                else
                {
                    var added = parameter.Copy();
                    added.MergeMode = ParameterMergeMode.Added;
                    GroupNamed(parameter.Group).Parameters.Add(added);
                }
            }
        }

        public List<TELBEZOSharedParameter> GetParametersOfMergeType(ParameterMergeMode mergeMode) => Parameters.Where(p => p.MergeMode == mergeMode).ToList();
    }

    public class TELBEZOSharedParametersFileSerializer
    {
        /// <summary>
        /// Writes the set as a shared parameters file (UTF-16, as Revit writes them); false when it cannot be written.
        /// </summary>
        public bool SaveSharedParametersFileForMergeSharedParameters(string fileName, SharedParameters sharedParameters)
        {
            try
            {
                File.WriteAllText(fileName, sharedParameters.SerializeToText(), Encoding.Unicode);
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
            {
                return false;
            }
        }
    }

    public class SharedParametersFileFunctions
    {
    }

    public class SharedParametersBLL
    {
    }
}
