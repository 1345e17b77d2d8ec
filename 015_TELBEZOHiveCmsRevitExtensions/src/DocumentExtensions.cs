/*
 * Translates bracketed material identifier strings into readable material names for a Revit
 * document, through a private helper on a partial static class. Any identifier without a listed
 * entry comes back unchanged, so callers always get a usable string.
 */
using Autodesk.Revit.Creation;
using Autodesk.Revit.DB;
using System;

namespace TELBEZO.Hive.Cms.Revit.Extensions
{
    /// <summary>
    /// Custom extension methods to support Document objects (the currently active Revit document or family)
    /// </summary>
    internal static partial class DocumentExtensions
    {
        /// <summary>
        /// The identifier must not be null, because ToUpper is called on it before any comparison.
        /// </summary>
        private static string GetMaterialDisplayName(string identifier)
        {
            // Upper-casing the input first makes the match ignore case, since every case label is
            // written in upper case. ToUpper follows the current culture.
            switch (identifier.ToUpper())
            {
                // Each label matches only the whole string, so a key that extends another, such as
                // the one ending in SH69 below, is a separate entry.
                case "<FDK9NVGGIN8UGBV1DHQJ93GNFDTKINFDB4ABAJAWI0R1>":
                    return "High Precision Plastics";
                case "<FDK9NVGGIN8UGBV1DHQJ93GNFDSII09PC50ILAJAWI0R1>":
                    return "Water";
                case "<FDK9Z0DHK8MNZZX3FJ2JPRJYGRXG70XWU9ERUEBSE2BTAL9>":
                    return "Glass - Insulating";
                case "<FDK9NVGGIN8UGBV1DHQJ93GNFDRKW406IUX0FCFCS8TYB3HNIBGS9YC8CU5RAHE629OGQM29TWBNVU6VO4VKNQDU>":
                    return "Flexible Duct - Composite Foil";
                case "<FDK9NVGGIN8UGBV1DHQJ93GNFDSO8TBXUNP4CFNTHOYH8DQN60VUMKUVIZK1FMT00V8T5FA4LVAUIRR4AO3GEYWW>":
                    return "Plastic Acrylic";
                case "<FDK9NVGGIN8UGBV1DHQJ93GNFDSO8TBXUNP4CFNTHOYH8DQN60KMFYG6GOACEC24HLC39IE69BPSXLX7H>":
                    return "Plastic Nylon";
                case "<FDK9NVGGIN8UGBV1DHQJ93GNFDR09YZ1SRR5K9HZEBGW6>":
                    return "Steel - Carbon";
                case "<FDK9NVGGIN8UGBV1DHQJ93GNFDRITJRM9JKEJ2KH7NP85U>":
                    return "Aluminum";
                case "<FDH9AEZQPDLGWXBBW6OAHE4FXDB8CNT8EM5Y7IXKF0A975>":
                    return "Clear_Glass";
                case "<FDK9NVGGIN8UGBV1DHQJ93GNFDRGCZ67DF42WDJKRZR7>":
                    return "Brass_Plastic";
                case "<FDK9NVGGIN8UGBV1DHQJ93GNFDPMQLW5BK6N6EKU7L0W3EPSBZZWRTTVASJFWWVJXK>":
                    return "Aluminum_Foam";
                case "<FDK9NVGGIN8UGBV1DHQJ93GNFDR09YZ1SRR5K9HZEBGW6SH69>":
                    return "Carbon_Iron_Alloy";
                case "<FDK9NVGGIN8UGBV1DHQJ93GNFDRITJRM9JKEJ2KH7NP85USH69>":
                    return "Aluminum_Alloy";
                case "<FDK9NVGGIN8UGBV1DHQJ93GNFDRGCZ67DF42WDJKRZR7Z07L>":
                    return "Brass_Plastics";
                case "<FDK9NVGGIN8UGBV1DHQJ93GNFDSII09PC50ILAJAWI0R1Z07L>":
                    return "Water_Pure";
                case "<FDK9NVGGIN8UGBV1DHQJ93GNFDSII09PC50ILAJAWI0R1VN0UIM28>":
                    return "Water_Pure_21"; 
                // The original identifier is returned here, not the upper-cased copy, so its
                // casing is kept.
                default:
                    return identifier;
            }
        }
    }
}
