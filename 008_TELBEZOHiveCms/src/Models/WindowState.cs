/*
 * Window show commands carrying the numeric values of the Win32 ShowWindow constants, so each
 * value can be passed as its int; ShowMaximized and Maximize share 3.
 */
namespace TELBEZO.Hive.Cms.Models
{
    public enum WindowState
    {
        Hide = 0,
        ShowNormal = 1,
        ShowMinimized = 2,
        ShowMaximized = 3,
        Maximize = 3,
        ShowNormalNoActivate = 4,
        Show = 5,
        Minimize = 6,
        ShowMinNoActivate = 7,
        ShowNoActivate = 8,
        Restore = 9,
        ShowDefault = 10,
        ForceMinimized = 11
    }
}
