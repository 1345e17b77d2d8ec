/*
 * Wraps one Content record as a selectable list item whose preview image and load state raise
 * PropertyChanged when they change, and which also carries library names. DeepCopy clones the
 * record under a new name for the current user, taking that user from the search view model the
 * item was created with.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.ViewModels;
using Content = TELBEZO.Hive.Cms.Shared.Models.Content;
using TELBEZO.Hive.Cms.UI.Shared.Enums;

namespace TELBEZO.Hive.Cms.Models
{
  public class ContentItem : SelectableDataItem<Content>, INotifyPropertyChanged
  {
    byte[] _previewImageBytes;
    [StateObjectProperty]
    public byte[] PreviewImageBytes
    {
      get { return _previewImageBytes; }
      set
      {
        // Arrays compare by reference, so assigning a new array with the same bytes still raises
        // PropertyChanged.
        if( _previewImageBytes != value )
        {
          _previewImageBytes = value;
          OnPropertyChanged( nameof( PreviewImageBytes ) );
        }
      }
    }

    ContentLoadedStatusEnum _loadedStatus = ContentLoadedStatusEnum.NotLoaded;
    /// <summary>
    /// Gets or sets can the content be executed or has it been already. In case the content is used
    /// with single bim here will be set that state.
    /// </summary>
    [StateObjectProperty]
    public ContentLoadedStatusEnum LoadedStatus
    {
      get { return _loadedStatus; }
      set
      {
        if( _loadedStatus != value )
        {
          _loadedStatus = value;
          OnPropertyChanged( nameof( LoadedStatus ) );
        }
      }
    }

    /// <summary>
    /// Raised when one of our properties changes
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Set only by the two-argument constructor; DeepCopy reads the current user from it, so
    /// DeepCopy needs an item made that way.
    /// </summary>
    private readonly ISearchContentViewModel _searchContentViewModel;

    public ISearchContentViewModel DataContext => _searchContentViewModel;

    public ContentItem()
    {
    }

    public ContentItem( Content data, ISearchContentViewModel searchContentViewModel ) : base( data )
    {
      _searchContentViewModel = searchContentViewModel;
    }

    private IEnumerable<IdName> _libraryNames;
    [StateObjectProperty]
    public IEnumerable<IdName> LibraryNames
    {
      get
      {
        return _libraryNames;
      }
      // The private setter leaves DeepCopy as the only place in this class that fills
      // LibraryNames.
      private set
      {
        _libraryNames = value;
      }
    }

    public string PreviewImageLibrary { get; set; }
    public string PreviewLibrariesNames { get; set; }

    public ContentItem DeepCopy(string newName)
    {
      // The descriptors copy each file's path and id and share the source's FileStream reference
      // rather than its contents.
      var streamFiles = Data.Files.Select( ( itm )
          => new StreamFileDescriptor()
          {
            FilePath = itm.FilePath,
            FileStream = itm.FileStream,
            FileId = itm.FileId
          } );

      // The copy comes from the parameterless constructor, so its own DataContext is unset.
      var deepCopy = new ContentItem
      {
        Data = new Content( Data )
        {
          Files = streamFiles
        }
      };

      deepCopy.Data.Name = newName;
      // Id is cleared and both creator and updater become the current user, so the copy keeps
      // neither the original's id nor its authors.
      deepCopy.Data.Id = null;
      deepCopy.Data.CreatedById = DataContext.SearchingData.CurrentUserId;
      deepCopy.Data.UpdatedById = DataContext.SearchingData.CurrentUserId;
      deepCopy.PreviewImageLibrary = PreviewImageLibrary;
      deepCopy.PreviewImageBytes = PreviewImageBytes;
      deepCopy.LibraryNames = LibraryNames;

      return deepCopy;
    }

    /// <summary>
    /// Raises our PropertyChanged event for you
    /// </summary>
    protected void OnPropertyChanged( [CallerMemberName] string name = null )
    {
      this.PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( name ) );
    }
  }
}
