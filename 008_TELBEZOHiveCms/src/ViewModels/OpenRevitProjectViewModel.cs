using TELBEZO.Hive.Cms.Common;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.ViewModels
{
  /// <summary>
  /// Each open choice is its own bool, and nothing here keeps them mutually exclusive. Any
  /// combination can be set, so whoever reads them decides which one wins.
  /// </summary>
  public class OpenRevitProjectViewModel : ViewModelBase
  {
    private bool _isCentralFile;
    private bool _createNewLocalFileFromCentral;
    private bool _continueOpeningCentralFile;
    private bool _detachFromCentralPreserveWorksets;
    private bool _detachFromCentralDiscardWorksets;
    private bool _detachFromCentral;
    private bool _createNewLocalFromLocal;
    private bool _continueOpeningLocalFile;

    /// <summary>
    /// Get-only, so it can only be set from a constructor or initializer and stays fixed for the
    /// life of the view model.
    /// </summary>
    public bool CanCreateLocalFile { get; }
    public bool IsCentralFile
    {
      get { return _isCentralFile; }
      set { _isCentralFile = value; }
    }

    public bool CreateNewLocalFileFromCentral
    {
      get { return _createNewLocalFileFromCentral; }
      set { _createNewLocalFileFromCentral = value; }
    }

    public bool ContinueOpeningCentralFile
    {
      get { return _continueOpeningCentralFile; }
      set { _continueOpeningCentralFile = value; }
    }

    public bool DetachFromCentral
    {
      get { return _detachFromCentral; }
      set { _detachFromCentral = value; }
    }

    public bool DetachFromCentralPreserveWorksets
    {
      get { return _detachFromCentralPreserveWorksets; }
      set { _detachFromCentralPreserveWorksets = value; }
    }

    public bool DetachFromCentralDiscardWorksets
    {
      get { return _detachFromCentralDiscardWorksets; }
      set { _detachFromCentralDiscardWorksets = value; }
    }

    public bool CreateNewLocalFromLocal
    {
      get { return _createNewLocalFromLocal; }
      set { _createNewLocalFromLocal = value; }
    }

    public bool ContinueOpeningLocalFile
    {
      get { return _continueOpeningLocalFile; }
      set { _continueOpeningLocalFile = value; }
    }

    /// <summary>
    /// Get-only, so the command instance never changes after construction and bindings never need
    /// to rebind.
    /// </summary>
    public ICommand OpenCommand { get; }

    private void Open()
    {
    }
  }
}
