/*
 * Copies one Civil 3D style from a drawing file on disk into the active document's database and
 * reports the outcome as a Response. The file is read into a separate side database, and the style
 * is looked up there by its handle and exported. Any exception along the way becomes an error
 * Response that carries the exception message.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices.Styles;
using Autodesk.Civil;
using TELBEZO.Hive.Cms.UI.Shared.Responses;
using System;

namespace TELBEZO.Hive.Cms.Acad.Classes
{
  class Civil3DStyleLoader
  {
    public Response LoadCivil3DStyle( long handle, string loadAssemblyFromFile)
    {
      try 
      {
          var acDoc = Application.DocumentManager.MdiActiveDocument;
          using (var acSourceDatabase = new Autodesk.AutoCAD.DatabaseServices.Database(false, true))
          {
              acSourceDatabase.ReadDwgFile(loadAssemblyFromFile, Autodesk.AutoCAD.DatabaseServices.FileOpenMode.OpenForReadAndAllShare, false, null);
              using ( var xt = acSourceDatabase.TransactionManager.StartTransaction()) 
              {
                  CivilDocument.GetCivilDocument(acSourceDatabase);
                  // The handle is resolved in the side database read from the file, not in the
                  // active drawing.
                  var id = acSourceDatabase.GetObjectId(false, new Handle(handle), 0);
                  var sourceObj = xt.GetObject(id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);

                  var style = sourceObj as StyleBase;
                  style.ExportTo(acDoc.Database, StyleConflictResolverType.Ignore);

                  xt.Commit();         
              }
          }

      }catch (Exception ex) 
      {
          return new Response() { Type = ResponseType.Error, Message = ex.Message };
      }

      return new Response() { Type = ResponseType.Ok, Message = MonkeysOnHex.HeadJ
                    .RaceOrex(4202) };
    }
  }
}
