using System;
using System.IO;
using Autodesk.Revit.DB;

namespace TELBEZO.PAL.Shared
{
    /// <summary>
    /// A new session record of a document, made from the document itself when no record is kept for it.
    /// </summary>
    public class LogGenerateModel
    {
        public LogGenerateModel(Document doc, DateTime actionDate)
        {
            var id = Guid.NewGuid();
            RevitDocSession = new LogDocSessionExpandedObj
            {
                Id = id,
                DocSessionId = id,
                CentralFileName = doc.PathName,
                ShortFileName = Path.GetFileName(doc.PathName),
                LocalFileName = doc.PathName,
                MachineName = Environment.MachineName,
                UserName = Environment.UserName,
                RevitVersion = doc.Application.VersionNumber,
                LogDate = new DateTimeOffset(actionDate),
            };
        }

        public LogDocSessionExpandedObj RevitDocSession { get; }
    }
}
