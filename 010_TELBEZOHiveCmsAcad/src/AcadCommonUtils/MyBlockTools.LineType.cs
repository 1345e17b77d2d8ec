using Autodesk.AutoCAD.DatabaseServices;
using System;
using MD = TELBEZO.Hive.Cms.Shared.Acad.Models;

namespace TELBEZO.Hive.Cms.Acad.AcadCommonUtils
{
    public partial class MyBlockTools
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public void SetLineType(Transaction tr, Database db, Autodesk.AutoCAD.DatabaseServices.BlockReference br, MD.BlockInsertData data)
        {

            try
            {

                // A linetype that the drawing does not have leaves the reference's linetype unchanged.
                ObjectId? lineTypeId = GetLineType(tr, db, br, data);
                if (lineTypeId.HasValue)
                {
                    br.LinetypeId = lineTypeId.Value;
                }

            }
            catch
            {
                // Do Nothing, it will just be skipped

            }

        }

        /// <summary>
        /// This returns the ObjectId of the linetype table record whose name matches data.LineTypeName,
        /// ignoring case (ByLayer and ByBlock are records of that table too). It returns null when the
        /// drawing has no such linetype, when LineTypeName is null, or when the lookup throws.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public ObjectId? GetLineType(Transaction tr, Database db, Autodesk.AutoCAD.DatabaseServices.BlockReference br, MD.BlockInsertData data)
        {
            try
            {
                string lineTypeName = data.LineTypeName.ToLowerInvariant();

                LinetypeTable lineTypeTable = tr.GetObject(db.LinetypeTableId, OpenMode.ForRead) as LinetypeTable;

                foreach (ObjectId lineTypeId in lineTypeTable)
                {
                    LinetypeTableRecord lineTypeRec = tr.GetObject(lineTypeId, OpenMode.ForRead) as LinetypeTableRecord;
                    if (lineTypeRec.Name.ToLowerInvariant() == lineTypeName)
                    {
                        return lineTypeId;
                    }
                }


                return null;


            }
            catch
            {
                return null;
            }

        }
    }
}
