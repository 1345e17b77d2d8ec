/*
 * Lists the three account states, each with a fixed integer value.
 */
using System.ComponentModel.DataAnnotations;
namespace TELBEZO.Account.Data
{
    public enum AccountStatus
    {
        /// <summary>
        /// Zero is the default, so an unset status reads as Active.
        /// </summary>
        Active = 0,
        Disabled = 1,
        Deleted = 2
    }
}
