/*
 * Declares the dialog for entering a content name: it shows an existing item's path and name and a
 * list of file items under a title, and its read-only Result gives the outcome.
 */
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Revit.DashboardData.Data;
using TELBEZO.Revit.FileReader;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public interface IEnterContentNameViewModel : IViewModelBase
    {
        string ContentName { get; set; }
        string ExistingItemPath { get; set; }
        string ExistingItemName { get; set; }
        List<string> FileItems { get; set; }
        string Title { get; set; }
        bool Result { get; }
    }
}
