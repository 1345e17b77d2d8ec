using System;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;

namespace TELBEZO.AutoCAD.Storage.Classes
{
    /// <summary>
    /// Writes TELBEZO Standards document properties as custom properties of the active drawing's summary info
    /// (its drawing properties); what is written goes into the drawing when the manager is disposed.
    /// </summary>
    public class DbSummaryInfoManager : IDisposable
    {
        private readonly Database m_database;
        private readonly DatabaseSummaryInfoBuilder m_builder;
        private bool m_written;

        /// <param name="key">The caller's key to the standards storage; what the storage library checked it against
        /// is unknown, so it is kept and not checked.</param>
        public DbSummaryInfoManager(string key)
        {
            Key = key;
            m_database = Application.DocumentManager.MdiActiveDocument.Database;
            m_builder = new DatabaseSummaryInfoBuilder(m_database.SummaryInfo);
        }

        public string Key { get; }

        /// <summary>
        /// Sets the custom property named key to the value (replacing the one there before).
        /// </summary>
        public void Write(string key, string value)
        {
            m_builder.CustomPropertyTable[key] = value;
            m_written = true;
        }

        /// <summary>
        /// Sets what was written on the drawing's summary info.
        /// </summary>
        public void Dispose()
        {
            if (!m_written) { return; }

            m_database.SummaryInfo = m_builder.ToDatabaseSummaryInfo();
            m_written = false;
        }
    }
}
