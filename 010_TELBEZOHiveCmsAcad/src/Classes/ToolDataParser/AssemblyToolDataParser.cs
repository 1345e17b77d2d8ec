/*
 * Builds the insert data for an assembly tool from the given name and the tool's external drawing
 * path, passed through Common.ResolvePath.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using TELBEZO.Hive.Cms.Acad.Classes.AcadToolData.AssemblyToolData;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.UI.Shared.Responses;
using MonkeysOnHex;

namespace TELBEZO.Hive.Cms.Acad.Classes.ToolDataParser
{
    static class AssemblyToolDataParser
  {
    internal static AssemblyInsertData GetAeccDbAssemblyData( Data aData, string name)
    {
      return new AssemblyInsertData()
      { 
        Name = name,
        SourceFile = Common.ResolvePath( aData.AeccDbAssembly.ExternalDrawing)
      };
    }
  }
}
