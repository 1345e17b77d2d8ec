using System;
using TELBEZO.Hive.Cms.Common;
using System.Windows.Input;
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Requests;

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
    private readonly RevitDesignApplication _revitDesignApplication;
    private readonly string _modelFilePath;
    private readonly string _centralModelFilePath;

    /// <summary>
    /// The options for opening this model (a central model, or a local copy of the central model at
    /// centralModelFilePath) in this Revit.
    /// </summary>
    public OpenRevitProjectViewModel(RevitDesignApplication revitDesignApplication, string modelFilePath, string centralModelFilePath, bool isCentralFile, bool canCreateLocalFile)
    {
      _revitDesignApplication = revitDesignApplication;
      _modelFilePath = modelFilePath;
      _centralModelFilePath = centralModelFilePath;
      _isCentralFile = isCentralFile;
      CanCreateLocalFile = canCreateLocalFile;
      OpenCommand = new RelayCommand(Open);
    }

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

    private async void Open()
    {
      // The add-in (RevitProjectFileOpener) takes the first of: as it is, detached, a new local file from the central
      // model; a new local from a local copy is made from that copy's central model.
      var newLocal = CanCreateLocalFile && (IsCentralFile ? CreateNewLocalFileFromCentral : CreateNewLocalFromLocal);
      var request = new OpenRevitProjectFileRequest(_modelFilePath, !DetachFromCentral && !newLocal, DetachFromCentral,
        DetachFromCentralPreserveWorksets, DetachFromCentralDiscardWorksets, newLocal, IsCentralFile ? _modelFilePath : _centralModelFilePath);
      try
      {
        await _revitDesignApplication.OpenProjectAsync(request);
        Close(false);
      }
      catch (Exception ex)
      {
        // The dialog stays open, so another option can be tried.
        Log.Error(ex, "Open Revit project");
      }
    }
  }
}
