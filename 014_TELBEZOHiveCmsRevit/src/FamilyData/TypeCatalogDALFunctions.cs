using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Autodesk.Revit.DB;
using TELBEZO.Revit.FamilyUtils;
using TELBEZO.Revit.TypeCatalogData;
using Application = Autodesk.Revit.ApplicationServices.Application;

namespace TELBEZO.Revit.TypeCatalogDAL
{
    /// <summary>
    /// Reads a family's type catalog file into a TypeCatalogDS.
    /// </summary>
    /// <remarks>
    /// A type catalog is comma-separated text: the first line holds the parameter definitions after an empty
    /// first field (",Width##LENGTH##MILLIMETERS,Height##LENGTH##MILLIMETERS"), each further line a type name and
    /// its values ("Door 600,600,2100"). A field may be quoted with '"', a quote inside doubled.
    /// </remarks>
    public class TypeCatalogDALFunctions
    {
        /// <summary>
        /// What one unit of a catalog column is in Revit's internal units (feet, square feet, cubic feet, radians).
        /// </summary>
        private static readonly Dictionary<string, double> UnitFactors = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase)
        {
            { "GENERAL", 1 },
            { "FEET", 1 },
            { "INCHES", 1 / 12.0 },
            { "MILLIMETERS", 1 / 304.8 },
            { "CENTIMETERS", 1 / 30.48 },
            { "DECIMETERS", 1 / 3.048 },
            { "METERS", 1 / 0.3048 },
            { "SQUARE_FEET", 1 },
            { "SQUARE_INCHES", 1 / 144.0 },
            { "SQUARE_MILLIMETERS", 1 / 92903.04 },
            { "SQUARE_CENTIMETERS", 1 / 929.0304 },
            { "SQUARE_METERS", 1 / 0.09290304 },
            { "CUBIC_FEET", 1 },
            { "CUBIC_INCHES", 1 / 1728.0 },
            { "CUBIC_MILLIMETERS", 1 / 28316846.592 },
            { "CUBIC_CENTIMETERS", 1 / 28316.846592 },
            { "CUBIC_METERS", 1 / 0.028316846592 },
            { "LITERS", 1 / 28.316846592 },
            { "DEGREES", Math.PI / 180 },
            { "RADIANS", 1 }
        };

        private readonly string callerName;
        private readonly Document document;

        /// <summary>
        /// Functions for a family document; callerName names the calling code in error messages and the document
        /// is used when a call passes none (reading a catalog needs nothing of the application).
        /// </summary>
        public TypeCatalogDALFunctions(string callerName, Document document, Application application)
        {
            this.callerName = callerName;
            this.document = document;
        }

        /// <summary>
        /// The family's type catalog: its parameter definitions, its types in the file's order and their values
        /// (the text as written, and numbers in Revit's internal units); throws when the family has no catalog.
        /// </summary>
        public TypeCatalogDS LoadTypeCatalogData(Document doc, TypeCatalogReadingOptions options)
        {
            doc = doc ?? this.document;
            if (doc == null)
            {
                throw new ArgumentNullException(nameof(doc), this.callerName + ": no family document.");
            }

            options = options ?? new TypeCatalogReadingOptions();
            var catalogFunctions = new TypeCatalogFunctions(this.callerName, doc);
            string fileName = catalogFunctions.GetTypeCatalogFileName(doc);
            if (!catalogFunctions.TypeCatalogFileExists(doc))
            {
                throw new FileNotFoundException(this.callerName + ": the family has no type catalog.", fileName);
            }

            var lines = new List<string>();
            using (var reader = new StreamReader(fileName, Encoding.UTF8, true))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (!string.IsNullOrWhiteSpace(line))
                    {
                        lines.Add(line);
                    }
                }
            }

            var ds = new TypeCatalogDS();
            if (lines.Count == 0)
            {
                return ds;
            }

            var familyParameterNames = options.ValidateAgainstFamilyFile ? GetFamilyParameterNames(doc) : null;
            var definitions = new List<TypeCatalogDS.ParameterDefinitionRow>();
            foreach (string field in SplitFields(lines[0]).Skip(1))
            {
                definitions.Add(AddDefinition(ds, field, familyParameterNames));
            }

            var typeNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string line in lines.Skip(1))
            {
                var fields = SplitFields(line);
                string typeName = fields[0].Trim();
                if (!typeNames.Add(typeName))
                {
                    if (options.AutoIncrementDuplicateTypeNames)
                    {
                        typeName = NextFreeName(typeNames, typeName);
                        typeNames.Add(typeName);
                    }
                    else if (options.SkipDuplicateTypeNamesThatAreNotAutoincremented)
                    {
                        continue;
                    }
                }

                var typeRow = ds.FamilyType.AddFamilyTypeRow(typeName);
                for (int i = 0; i < definitions.Count; i++)
                {
                    var definition = definitions[i];
                    if (definition == null)
                    {
                        continue;
                    }

                    string text = i + 1 < fields.Count ? fields[i + 1].Trim() : string.Empty;
                    if (text.Length == 0)
                    {
                        ds.ParameterValue.AddParameterValueRow(typeRow, definition, null, null);
                    }
                    else
                    {
                        ds.ParameterValue.AddParameterValueRow(typeRow, definition, text, ToInternalUnits(text, definition.ParameterType, definition.Units));
                    }
                }
            }

            ds.AcceptChanges();
            return ds;
        }

        /// <summary>
        /// Adds the definition of a header field "Name##TYPE##UNITS"; with family names given, a parameter the
        /// family lacks gives null and one it has takes the family's spelling.
        /// </summary>
        private static TypeCatalogDS.ParameterDefinitionRow AddDefinition(TypeCatalogDS ds, string field, ICollection<string> familyParameterNames)
        {
            string[] parts = field.Split(new[] { "##" }, StringSplitOptions.None);
            string name = parts[0].Trim();
            string parameterType = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            string units = parts.Length > 2 ? parts[2].Trim() : string.Empty;
            if (familyParameterNames != null)
            {
                name = familyParameterNames.FirstOrDefault(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
                if (name == null)
                {
                    return null;
                }
            }

            return ds.ParameterDefinition.AddParameterDefinitionRow(name, parameterType, units);
        }

        /// <summary>
        /// The names of the parameters of the family's types.
        /// </summary>
        private static ICollection<string> GetFamilyParameterNames(Document doc)
        {
            var names = new List<string>();
            if (!doc.IsFamilyDocument || doc.FamilyManager == null)
            {
                return names;
            }

            foreach (FamilyType familyType in doc.FamilyManager.Types)
            {
                FamilySymbol typeElement = FamilyFunctions.FindTypeElement(doc, familyType.Name);
                if (typeElement == null)
                {
                    continue;
                }

                foreach (Parameter parameter in typeElement.GetOrderedParameters())
                {
                    if (!names.Contains(parameter.Definition.Name))
                    {
                        names.Add(parameter.Definition.Name);
                    }
                }
            }

            return names;
        }

        /// <summary>
        /// The first of "Name 2", "Name 3", ... not taken yet.
        /// </summary>
        private static string NextFreeName(ICollection<string> takenNames, string typeName)
        {
            int number = 2;
            while (takenNames.Contains(typeName + " " + number))
            {
                number++;
            }

            return typeName + " " + number;
        }

        /// <summary>
        /// A number in a column of a known type and unit, in Revit's internal units; null for text (type OTHER),
        /// an unknown unit or a value that is not a number.
        /// </summary>
        private static double? ToInternalUnits(string text, string parameterType, string units)
        {
            if (string.Equals(parameterType, "OTHER", StringComparison.OrdinalIgnoreCase)
                || !double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
            {
                return null;
            }

            if (string.IsNullOrEmpty(units)
                && (string.Equals(parameterType, "NUMBER", StringComparison.OrdinalIgnoreCase) || string.Equals(parameterType, "INTEGER", StringComparison.OrdinalIgnoreCase)))
            {
                return value;
            }

            if (UnitFactors.TryGetValue(units ?? string.Empty, out double factor))
            {
                return value * factor;
            }

            return null;
        }

        /// <summary>
        /// The comma-separated fields of a line; a quoted field may hold commas, and "" inside it is one quote.
        /// </summary>
        private static List<string> SplitFields(string line)
        {
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else if (c == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        field.Append(c);
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',')
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else
                {
                    field.Append(c);
                }
            }

            fields.Add(field.ToString());
            return fields;
        }
    }
}
