// Stand-in for AutoCAD's database enums and unit conversion (AcDbMgd.dll), written for this project.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// Drawing units, numbered as the drawing setting INSUNITS.
    /// </summary>
    public enum UnitsValue
    {
        Undefined = 0,
        Inches = 1,
        Feet = 2,
        Miles = 3,
        Millimeters = 4,
        Centimeters = 5,
        Meters = 6,
        Kilometers = 7,
        MicroInches = 8,
        Mils = 9,
        Yards = 10,
        Angstroms = 11,
        Nanometers = 12,
        Microns = 13,
        Decimeters = 14,
        Dekameters = 15,
        Hectometers = 16,
        Gigameters = 17,
        Astronomical = 18,
        LightYears = 19,
        /// <summary>
        /// AutoCAD's UnitsValue goes on past Parsecs with the US survey units (feet, inches, yards
        /// and miles) from 21, which this enum lacks, so GetConversionFactor gives 1 for none of
        /// them.
        /// </summary>
        Parsecs = 20
    }

    public enum MeasurementValue
    {
        English = 0,
        Metric = 1
    }

    public enum AnnotativeStates
    {
        NotApplicable = 0,
        False = 1,
        True = 2
    }

    /// <summary>
    /// The kinds of values (of dynamic block properties).
    /// </summary>
    public enum DwgDataType
    {
        Null = 0,
        Real = 1,
        Int32 = 2,
        Int16 = 3,
        Int8 = 4,
        Text = 5,
        /// <summary>
        /// From here the numbers differ from AutoCAD's DwgDataType, which puts BChunk at 6 and
        /// Handle at 7 and then the ownership and pointer id kinds, so Dwg3Real and Int64 come
        /// later there than the 7 and 8 given here.
        /// </summary>
        Handle = 6,
        Dwg3Real = 7,
        Int64 = 8
    }

    public enum FindFileHint
    {
        /// <summary>
        /// Only Default exists here, while AutoCAD's FindFileHint also names hints for fonts,
        /// patterns, xrefs and other kinds of file.
        /// </summary>
        Default = 0
    }

    /// <summary>
    /// Lineweights in hundredths of a millimetre, and the ByLayer, ByBlock and default lineweights.
    /// </summary>
    public enum LineWeight
    {
        ByLineWeightDefault = -3,
        ByBlock = -2,
        ByLayer = -1,
        LineWeight000 = 0,
        LineWeight005 = 5,
        LineWeight009 = 9,
        LineWeight013 = 13,
        LineWeight015 = 15,
        LineWeight018 = 18,
        LineWeight020 = 20,
        LineWeight025 = 25,
        LineWeight030 = 30,
        LineWeight035 = 35,
        LineWeight040 = 40,
        LineWeight050 = 50,
        LineWeight053 = 53,
        LineWeight060 = 60,
        LineWeight070 = 70,
        LineWeight080 = 80,
        LineWeight090 = 90,
        LineWeight100 = 100,
        LineWeight106 = 106,
        LineWeight120 = 120,
        LineWeight140 = 140,
        LineWeight158 = 158,
        LineWeight200 = 200,
        LineWeight211 = 211
    }

    public static class UnitsConverter
    {
        private static readonly Dictionary<UnitsValue, double> Meters = new Dictionary<UnitsValue, double>
        {
            [UnitsValue.Inches] = 0.0254,
            [UnitsValue.Feet] = 0.3048,
            [UnitsValue.Miles] = 1609.344,
            [UnitsValue.Millimeters] = 0.001,
            [UnitsValue.Centimeters] = 0.01,
            [UnitsValue.Meters] = 1,
            [UnitsValue.Kilometers] = 1000,
            [UnitsValue.MicroInches] = 0.0254e-6,
            [UnitsValue.Mils] = 0.0254e-3,
            [UnitsValue.Yards] = 0.9144,
            [UnitsValue.Angstroms] = 1e-10,
            [UnitsValue.Nanometers] = 1e-9,
            [UnitsValue.Microns] = 1e-6,
            [UnitsValue.Decimeters] = 0.1,
            [UnitsValue.Dekameters] = 10,
            [UnitsValue.Hectometers] = 100,
            [UnitsValue.Gigameters] = 1e9,
            [UnitsValue.Astronomical] = 149597870700,
            [UnitsValue.LightYears] = 9460730472580800,
            [UnitsValue.Parsecs] = 3.0856775814913673e16,
        };

        /// <summary>
        /// How many of the second unit one of the first makes (1 when either is undefined).
        /// </summary>
        public static double GetConversionFactor(UnitsValue from, UnitsValue to)
        {
            if (!Meters.TryGetValue(from, out var fromMeters) || !Meters.TryGetValue(to, out var toMeters)) { return 1; }
            return fromMeters / toMeters;
        }
    }
}
