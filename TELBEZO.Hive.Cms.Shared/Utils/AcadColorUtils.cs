using TELBEZO.Hive.Cms.Shared.Acad.Models;

namespace TELBEZO.Hive.Cms.Shared.Utils
{
    public static class AcadColorUtils
    {
        /// <summary>
        /// The colour name of a palette tool colour value: "BYLAYER", "BYBLOCK" or "FOREGROUND" as
        /// such (in any case), or a packed colour number whose top byte is its method: 0xC0 BYBLOCK,
        /// 0xC1 BYLAYER, 0xC2 "r g b" (e.g. 3271524352 gives "255 128 0"), 0xC3 the colour index in
        /// the low byte. BYBLOCK for anything else.
        /// </summary>
        public static string ConvertColorToString(string theValue)
        {
            string result = InsertColorEnum.BYBLOCK.ToString();

            if (string.IsNullOrWhiteSpace(theValue))
            {
                return result;
            }

            switch (theValue.ToLower())
            {
                case "byblock":
                    return InsertColorEnum.BYBLOCK.ToString();
                case "bylayer":
                    return InsertColorEnum.BYLAYER.ToString();
                case "foreground":
                    return InsertColorEnum.FOREGROUND.ToString();
            }

            if (!uint.TryParse(theValue, out uint argb) || argb == 0)
            {
                return result;
            }

            byte method = (byte)(argb >> 24);
            byte r = (byte)(argb >> 16);
            byte g = (byte)(argb >> 8);
            byte b = (byte)argb;

            switch (method)
            {
                case 0xC0:
                    return InsertColorEnum.BYBLOCK.ToString();
                case 0xC1:
                    return InsertColorEnum.BYLAYER.ToString();
                case 0xC2:
                    return $"{r} {g} {b}";
                case 0xC3:
                    return b.ToString();
                default:
                    return result;
            }
        }
    }
}
