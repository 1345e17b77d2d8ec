/*
 * Collects the image and texture files referenced by a Revit material's appearance asset. Both
 * public entry points find the material's rendering asset, or a same-named library asset when the
 * document copy has no properties, and walk its property tree recursively. The walk adds each
 * unique file path to the shared materialAssetFile list. GetMaterialAssetImageInfo only reads path
 * strings and picks one preview candidate. GetMaterialAssetFileList resolves each path on disk
 * through FindMaterialAssetFile and attaches file bytes and metadata.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB.Visual;
using Autodesk.Revit.DB;
using System.Drawing;
using TELBEZO.Hive.Cms.UI.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Utils;
#endregion
namespace TELBEZO.Hive.Cms.Revit
{
  /// <summary>
  /// Not thread-safe: both public methods clear and refill the same instance list, so concurrent or
  /// interleaved calls overwrite each other's results.
  /// </summary>
  public class RevitProjectMaterialService
  {
    /// <summary>
    /// Static, so every instance shares it; library and custom-content folders are combined beneath
    /// this root.
    /// </summary>
    private static string contentRootFolder="";
    /// <summary>
    /// Accumulator filled by DirectFetch and ConnFetch; cleared at the start of each public call.
    /// </summary>
    private List<ResourceFileData> materialAssetFile=new List<ResourceFileData>();
    private string materialName=string.Empty;
    /// <summary>
    /// Tries candidate locations in a fixed order and returns the first existing file, or null; any
    /// exception, such as a too-short path or a malformed library name, also yields null.
    /// </summary>
    public FileInfo FindMaterialAssetFile(ResourceFileData pathInfo)
    {
      try
      {
        if(pathInfo==null||pathInfo.FilePath==string.Empty)
          return null;
        string filePath=string.Empty;
        string dstName=pathInfo.FilePath;
        // Paths beginning with the prefix lose their first five characters before the library
        // lookup; a shorter path makes Substring throw, which the catch turns into null.
        if(pathInfo.FilePath.StartsWith(""))
          dstName=pathInfo.FilePath.Substring(5,pathInfo.FilePath.Length-5);
        // CheckValidFile is true when the name contains invalid path characters, so such names are
        // rejected before Path.Combine can throw.
        if(CheckValidFile(dstName))
          return null;
        filePath=Path.Combine(GetLibPath(pathInfo.LibraryName),dstName);
        if(File.Exists(filePath))
          return new FileInfo(filePath);
        // Prefixed paths are only searched in the library folder; if that lookup failed, no
        // fallback is tried.
        if(pathInfo.FilePath.StartsWith(""))
          return null;
        // Checks the second character to treat the value as a ready-made path; a one-character
        // path throws here and ends in null.
        if(pathInfo.FilePath.Substring(1,1)==""&&
           File.Exists(pathInfo.FilePath))
          return new FileInfo(pathInfo.FilePath);
        filePath=Path.Combine(GetCustomContentsFolder(),pathInfo.FilePath);
        if(File.Exists(filePath))
          return new FileInfo(filePath);
        List<string> lstPath=FetchCustomLibPath(pathInfo.LibraryName);
        for(int i=0;i<lstPath.Count;i++)
        {
          filePath=Path.Combine(lstPath[i],pathInfo.FilePath);
          if(File.Exists(filePath))
            return new FileInfo(filePath);
        }
        return null;
      }
      catch
      {
        return null;
      }
    }
    /// <summary>
    /// The fast path returns the first matching connected string property as-is; otherwise the
    /// asset tree is scanned and the result of FetchMaterialAssetImagePath is returned. Returns
    /// null if the material has no appearance element.
    /// </summary>
    public ResourceFileData GetMaterialAssetImageInfo(Material mat)
    {
      materialAssetFile.Clear();
      ResourceFileData imgPath=null;
      var assetId=mat.AppearanceAssetId;
      var assetElement=mat.Document.GetElement(assetId)as AppearanceAssetElement;
      if(assetElement!=null)
      {
        var asset=assetElement.GetRenderingAsset();
        var libName=asset.LibraryName;
        AssetProperty assetProperty=asset.FindByName("");
        if(assetProperty!=null)
        {
          try
          {
            // Exceptions from reading the connected asset are swallowed so the full tree scan
            // below still runs.
            var assetProp=assetProperty.GetSingleConnectedAsset();
            if(assetProp!=null)
            {
              var assetProperString=assetProp.FindByName("")as
                AssetPropertyString;
              if(assetProperString!=null)
              {
                materialAssetFile.Clear();
                return(new ResourceFileData(assetProperString.Name,
                  assetProperString.Value,libName));
              }
            }
          }
          catch
          {
          }
        }
        // A document asset with no properties is replaced by the application asset matching both
        // library name and asset name; if none matches, nothing is collected and null results.
        if(asset.Size>0)
        {
          FetchImage(asset,true);
        }
        else
        {
          foreach(var tempAsset in mat.Document.Application.GetAssets(AssetType.Appearance))
          {
            if(libName==tempAsset.LibraryName&&
               asset.Name==tempAsset.Name)
            {
              FetchImage(tempAsset,true);
              break;
            }
          }
        }
        // The list is cleared after the pick so no stale entries leak into the next call.
        imgPath=FetchMaterialAssetImagePath(materialAssetFile);
        materialAssetFile.Clear();
      }
      return imgPath;
    }
    /// <summary>
    /// Unlike the image-info path, this resolves every string property to a file on disk and keeps
    /// only files that exist.
    /// </summary>
    public List<ResourceFileData> GetMaterialAssetFileList(Material mat)
    {
      materialAssetFile.Clear();
      materialName=mat.Name??"";
      var assetId=mat.AppearanceAssetId;
      var assetElement=mat.Document.GetElement(assetId)as AppearanceAssetElement;
      if(assetElement!=null)
      {
        var asset=assetElement.GetRenderingAsset();
        var libName=asset.LibraryName;

        if(asset.Size>0)
        {
          FetchImage(asset,false);
        }
        else
        {
          foreach(var tempAsset in mat.Document.Application.GetAssets(AssetType.Appearance))
          {
            if(libName==tempAsset.LibraryName&&
               asset.Name==tempAsset.Name)
            {
              FetchImage(tempAsset,false);
              break;
            }
          }
        }
      }
      // Returns the field itself, not a copy; the next call on this instance clears the caller's
      // list.
      return materialAssetFile;
    }
    private ResourceFileData FetchMaterialAssetImagePath(List<ResourceFileData> pathsInfo)
    {
      if(pathsInfo.Count==0)
        return null;
      // Bitmap entries are preferred, with two substrings excluded; thumbnails are the fallback.
      // An entry with an empty path is treated as no match.
      ResourceFileData resourceFile1=pathsInfo.Where(i=>
       i.FileType==ResourceFileType.UnifiedBitmap&&!i.FilePath.ToLower().Contains("")&&
       !i.FilePath.ToLower().Contains("")).FirstOrDefault();
      if(resourceFile1!=null&&resourceFile1.FilePath!=string.Empty)
        return resourceFile1;
      ResourceFileData resourceFile2=pathsInfo.Where(i=>
       i.FileType==ResourceFileType.Thumbnail&&!i.FilePath.ToLower().Contains("")&&
       !i.FilePath.ToLower().Contains("")).FirstOrDefault();
      if(resourceFile2!=null&&resourceFile2.FilePath!=string.Empty)
        return resourceFile2;
      else
        return null;
    }
    private bool CheckValidFile(string value)
    {
      return!string.IsNullOrEmpty(value)&&value.IndexOfAny(Path.GetInvalidPathChars())>=
             0;
    }
    private List<String> FetchCustomLibPath(string libName)
    {
      libName=libName.Substring(0,libName.Length-1)+"";
      List<string> dirPaths=new List<string>();
      return dirPaths;
    }
    /// <summary>
    /// Replaces the last character of the library name with a literal suffix; an empty name makes
    /// Substring throw with a negative length.
    /// </summary>
    private string GetLibPath(string libName)
    {
      libName=libName.Substring(0,libName.Length-1)+"";
      return Path.Combine(contentRootFolder,Common.GetLibraryFolder(),libName);
    }
    private string GetCustomContentsFolder()
    {
      return Path.Combine(contentRootFolder,"");
    }
    /// <summary>
    /// Visits each top-level property by index and dispatches to the reading or resolving walk.
    /// </summary>
    private void FetchImage(Asset asset,bool isDirect)
    {
      for(int i=0;i<asset.Size;i++)
      {
        AssetProperty p=asset.Get(i);
        if(isDirect)
          DirectFetch(p,asset.LibraryName);
        else
          ConnFetch(p,asset.LibraryName);
      }
    }
    /// <summary>
    /// Reads raw path strings without touching the file system, recursing into nested assets and
    /// connected properties.
    /// </summary>
    private void DirectFetch(AssetProperty p,string libName)
    {
      switch(p.Type)
      {
        case AssetPropertyType.String:
          var sp=p as AssetPropertyString;
          string pName=p.Name.ToLower();
          // Only two specific property names produce entries; the first name maps to Thumbnail and
          // any other to UnifiedBitmap.
          if(pName==""||pName=="")
          {
            // Values may hold several segments separated by '|'; only the first segment is kept as
            // the path.
            var rf=new ResourceFileData()
            {
              LibraryName=libName,
              FileType=(pName=="")? ResourceFileType.Thumbnail:
                 ResourceFileType.UnifiedBitmap,
              FilePath=sp.Value.Split('|')[0]
            };

            // Deduplicates on the exact path string, so the same texture referenced twice is
            // listed once.
            if(!materialAssetFile.Where(i=>
                 i.FilePath==rf.FilePath).Any())
              materialAssetFile.Add(rf);
          }
          break;
        case AssetPropertyType.Asset:
          var ap=p as Asset;
          FetchImage(ap,true);
          break;

      }
      // Connected properties are walked after the property itself, so nested textures are reached
      // depth-first.
      if(p.NumberOfConnectedProperties==0)
        return;
      foreach(var conn in p.GetAllConnectedProperties())
      {
        DirectFetch(conn,libName);
      }
    }
    /// <summary>
    /// Unlike DirectFetch, every string property is tried, with unmatched names typed as Other;
    /// only paths that resolve to an existing file are kept.
    /// </summary>
    private void ConnFetch(AssetProperty p,string libName)
    {
      ResourceFileData resourceFile=new ResourceFileData();
      switch(p.Type)
      {
        case AssetPropertyType.String:
          AssetPropertyString sp=p as AssetPropertyString;
          string pName=p.Name.ToLower();
          resourceFile=new ResourceFileData()
          {
            LibraryName=libName,
            FileType=(pName=="")? ResourceFileType.Thumbnail:
          (pName=="")? ResourceFileType.UnifiedBitmap:ResourceFileType.Other
          };
          string fName=sp.Value.Split('|')[0];
          resourceFile.FilePath=fName;
          // A null result means no candidate location exists, so the entry is dropped silently.
          FileInfo fileInfo=FindMaterialAssetFile(resourceFile);
          if(fileInfo!=null)
          {
            resourceFile.FilePath=fileInfo.FullName;
            resourceFile.PreviewImageBytes=GetImageBytes(resourceFile.FilePath);
            resourceFile.Name=FileUtils.GetNameOnly(fileInfo.FullName);
            resourceFile.FileSizeInBytes=FileUtils.GetFileSizeInBytes(fileInfo.FullName);
            resourceFile.FileCreatedAt=FileUtils.GetCreatedDateUtc(fileInfo.FullName);
            resourceFile.FileModifiedAt=FileUtils.GetLastModifiedDateUtc(fileInfo.FullName);
            // Deduplication compares resolved full paths, so different relative spellings of one
            // file collapse to one entry.
            if(!materialAssetFile.Where(i=>i.
                 FilePath==resourceFile.FilePath).Any())
              materialAssetFile.Add(resourceFile);
          }
          break;
        case AssetPropertyType.Asset:
          Asset ap=p as Asset;
          FetchImage(ap,false);
          break;
      }
      if(p.NumberOfConnectedProperties==0)
        return;
      foreach(var conn in p.GetAllConnectedProperties())
      {
        ConnFetch(conn,libName);
      }
    }
    private void HandleOpenFile(string fileName)
    {
    }
    /// <summary>
    /// Loads the file as a bitmap and converts it to bytes; a missing or non-image file yields null
    /// instead of throwing.
    /// </summary>
    private byte[] GetImageBytes(string imgPath)
    {
      try
      {
        using(Bitmap img=new Bitmap(imgPath))
          return img!=null? ImageUtils.ConvertToBytes(img):null;
      }
      catch
      {
      }
      return null;
    }
  }
}
