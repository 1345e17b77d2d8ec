using System;

namespace TELBEZO.Hive.Cms.Shared.Acad.Models
{
    /// <summary>
    /// Conversion between drawing units, given as AutoCAD's UnitsValue (the INSUNITS numbers).
    /// </summary>
    public static class UnitsConverter
    {
        /// <summary>
        /// Metres per unit, by UnitsValue number (0 is Undefined).
        /// </summary>
        private static readonly double[] MetersPerUnit =
        {
            0,                          // Undefined
            0.0254,                     // Inches
            0.3048,                     // Feet
            1609.344,                   // Miles
            0.001,                      // Millimeters
            0.01,                       // Centimeters
            1,                          // Meters
            1000,                       // Kilometers
            0.0254e-6,                  // MicroInches
            0.0254e-3,                  // Mils
            0.9144,                     // Yards
            1e-10,                      // Angstroms
            1e-9,                       // Nanometers
            1e-6,                       // Microns
            0.1,                        // Decimeters
            10,                         // Dekameters
            100,                        // Hectometers
            1e9,                        // Gigameters
            149597870700,               // Astronomical units
            9.4607304725808e15,         // Light years
            3.0856775814913673e16,      // Parsecs
            1200.0 / 3937,              // US survey feet
            100.0 / 3937,               // US survey inches
            3600.0 / 3937,              // US survey yards
            6336000.0 / 3937            // US survey miles
        };

        /// <summary>
        /// The factor that turns a length in one unit into the other, e.g. 25.4 from inches to
        /// millimetres; 1 when either unit is undefined or unknown.
        /// </summary>
        public static double GetConversionFactor(int fromUnits, int toUnits)
        {
            double from = GetMetersPerUnit(fromUnits);
            double to = GetMetersPerUnit(toUnits);
            return from == 0 || to == 0 ? 1 : from / to;
        }

        /// <summary>
        /// <see cref="GetConversionFactor(int, int)"/> for units given as an enum numbered like
        /// UnitsValue, such as AutoCAD's UnitsValue itself.
        /// </summary>
        public static double GetConversionFactor<TUnits>(TUnits fromUnits, TUnits toUnits)
            where TUnits : struct, Enum
        {
            return GetConversionFactor(Convert.ToInt32(fromUnits), Convert.ToInt32(toUnits));
        }

        private static double GetMetersPerUnit(int units)
        {
            return units > 0 && units < MetersPerUnit.Length ? MetersPerUnit[units] : 0;
        }
    }
}
