using System.Collections.Generic;

namespace TELBEZO.Hive.Cms.UI.Shared.Revit.Models
{
    /// <summary>
    ///     Represents a family type within a <see cref="RevitFamilyData" />.
    /// </summary>
    /// <remarks>
    ///     When a family is imported into a Revit family document,
    ///     at least one instance of this type needs to be created using its <see cref="Name" />.
    ///     Afterwards parameters can be filled in on that instance using the <see cref="Parameters" />.
    /// </remarks>
    public class RevitFamilyTypeData
    {
        /// <summary>
        ///     Name of the family type.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     <see cref="RevitParameterData" /> of parameters which belong to the family type.
        /// </summary>
        public List<RevitParameterData> Parameters { get; }

        /// <summary>
        ///     Default constructor for RevitFamilyTypeData class.
        /// </summary>
        /// <summary>
        /// The id of the FamilySymbol in the document it was read from.
        /// </summary>
        public int ElementId { get; set; }

        /// <summary>
        /// The name and file of the family the type belongs to.
        /// </summary>
        public string ParentFamilyName { get; set; }

        public string ParentFamilyPath { get; set; }

        public RevitFamilyTypeData()
        {
            // Parameters is get-only, so the list exists from construction on and callers can only
            // add to it. Name stays null until it is set.
            Parameters = new List<RevitParameterData>();
        }

        /// <summary>
        ///     Constructor for RevitFamilyTypeData class.
        /// </summary>
        public RevitFamilyTypeData(string name)
        {
            // An empty list is still created when a name is given, so a type with no parameters
            // has an empty list rather than null. A null or empty name is stored as is.
            Parameters = new List<RevitParameterData>();
            Name       = name;
        }
    }
}
