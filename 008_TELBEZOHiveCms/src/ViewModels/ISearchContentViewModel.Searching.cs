using System;
using System.ComponentModel;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// The part of the search screen's contract that the core's content items use; the rest of the
    /// interface (ISearchContentViewModel.cs) comes with the view-model layer.
    /// </summary>
    public partial interface ISearchContentViewModel : IViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// The state of the running search, among it the signed-in user that copies are made for.
        /// </summary>
        SearchingData SearchingData { get; }
    }

    /// <summary>
    /// The state of the running search.
    /// </summary>
    public class SearchingData
    {
        /// <summary>
        /// The account id of the signed-in user; content copied by the user is created and
        /// updated by it.
        /// </summary>
        public Guid? CurrentUserId { get; set; }
    }
}
