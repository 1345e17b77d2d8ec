using System;

namespace TELBEZO.PAL.Shared
{
    /// <summary>
    /// One opened model's session: its file, user, organisation and machine, and counts and sync times kept current.
    /// </summary>
    public class LogDocSessionExpandedObj
    {
        public Guid Id { get; set; }

        public Guid DocSessionId { get; set; }

        public string OrganizationName { get; set; }

        public Guid? OrganizationGuid { get; set; }

        public string Scrapes { get; set; }

        public string RevitTier { get; set; }

        public string Products { get; set; }

        public string UserName { get; set; }

        public string UserCenter { get; set; }

        public Guid? UserId { get; set; }

        public LogDesignObj Design { get; set; }

        public string MachineName { get; set; }

        public string CentralFileName { get; set; }

        public string CentralFilePath { get; set; }

        public string ShortFileName { get; set; }

        public string LocalFileName { get; set; }

        /// <summary>
        /// In bytes.
        /// </summary>
        public int LocalFileSize { get; set; }

        /// <summary>
        /// In seconds.
        /// </summary>
        public double OpeningDuration { get; set; }

        public string RevitVersion { get; set; }

        public string Server { get; set; }

        public int WorksetCt { get; set; }

        public int WorksetOpenCt { get; set; }

        public int WorksetEditCt { get; set; }

        public string BasePoint { get; set; }

        public double AngleToTrueNorth { get; set; }

        public string SurveyPoint { get; set; }

        public string SiteLatLong { get; set; }

        public bool IsAudit { get; set; }

        public bool Status { get; set; }

        public DateTimeOffset LogDate { get; set; }

        public DateTimeOffset STCDateTime { get; set; }

        public double STCDuration { get; set; }

        public double SessionHours { get; set; }

        public int ElemAddedCt { get; set; }

        public int ElemDeletedCt { get; set; }

        public int ElemModifiedCt { get; set; }

        public int WarningCt { get; set; }

        public int PhaseCt { get; set; }

        public int DesOptCt { get; set; }

        public int ViewCt { get; set; }

        public int ViewFilterCt { get; set; }

        public int GroupCt { get; set; }

        public int FamilyCt { get; set; }

        public int InstanceCt { get; set; }

        public int UnplacedFamilyCt { get; set; }

        public int InPlaceCt { get; set; }

        public int UnPlacedRoomCt { get; set; }

        public int UnenclosedRoomCt { get; set; }

        public int PlacedRoomCt { get; set; }

        public int UnPlacedSpaceCt { get; set; }

        public int UnenclosedSpaceCt { get; set; }

        public int PlacedSpaceCt { get; set; }

        public int MaterialCt { get; set; }

        public int LevelCt { get; set; }
    }

    /// <summary>
    /// The design a document session belongs to, posted with the session.
    /// </summary>
    public class LogDesignObj
    {
        public string DesignGuid { get; set; }

        public string DesignNum { get; set; }

        public string Source { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// A document session as the service returns it: the HIVE user and the user's center.
    /// </summary>
    public class LogDocSessionObj
    {
        public string UserIdHive { get; set; }

        public string UserCenter { get; set; }
    }

    /// <summary>
    /// The model totals of one document at one event: element, view, room, space and warning counts.
    /// </summary>
    public class LogSummaryObj
    {
        public Guid DocSessionId { get; set; }

        public int EventId { get; set; }

        public int ScrapeId { get; set; }

        public int? ClockId { get; set; }

        public int DesOptCt { get; set; }

        public int GroupCt { get; set; }

        public int InPlaceCt { get; set; }

        public int PhaseCt { get; set; }

        public int UnenclosedRoomCt { get; set; }

        public int UnPlacedRoomCt { get; set; }

        public int PlacedRoomCt { get; set; }

        public int UnenclosedSpaceCt { get; set; }

        public int UnPlacedSpaceCt { get; set; }

        public int PlacedSpaceCt { get; set; }

        public int MaterialCt { get; set; }

        public int InstanceCt { get; set; }

        public int FamilyCt { get; set; }

        public int UnplacedFamilyCt { get; set; }

        public int ViewCt { get; set; }

        public int ViewFilterCt { get; set; }

        public int WorksetCt { get; set; }

        public int LevelCt { get; set; }

        public int WarningCt { get; set; }

        public int WarningTypeCt { get; set; }

        public DateTimeOffset LogDate { get; set; }
    }

    /// <summary>
    /// One usage event of a document (open, close, save, sync, view): its view, duration, counts and workset counts.
    /// </summary>
    public class LogEventObj
    {
        public Guid DocSessionId { get; set; }

        public int EventId { get; set; }

        public int EventType { get; set; }

        public string EventName { get; set; }

        public DateTimeOffset LogDate { get; set; }

        /// <summary>
        /// In seconds.
        /// </summary>
        public double EventDuration { get; set; }

        public string ViewName { get; set; }

        public int? ViewId { get; set; }

        public int OpenViewCt { get; set; }

        public int ActionCt { get; set; }

        public string ActiveWorksetName { get; set; }

        public int? FamilyWorksetOpenCt { get; set; }

        public int? FamilyWorksetEditCt { get; set; }

        public int? StandardWorksetOpenCt { get; set; }

        public int? StandardWorksetEditCt { get; set; }

        public int? UserWorksetOpenCt { get; set; }

        public int? UserWorksetEditCt { get; set; }

        public int? ViewWorksetOpenCt { get; set; }

        public int? ViewWorksetEditCt { get; set; }
    }

    /// <summary>
    /// One print job of a document with its HIVE user: what printed and failed, the counts, times and workset counts.
    /// </summary>
    public class LogPrintSet
    {
        public Guid DocSessionId { get; set; }

        public int PrintJobId { get; set; }

        public string UserIdHIVE { get; set; }

        public string UserCenterName { get; set; }

        public Guid DocumentGuid { get; set; }

        public string Printer { get; set; }

        public string Papers { get; set; }

        public int PrintCt { get; set; }

        public int FailureCt { get; set; }

        public DateTime JobStart { get; set; }

        public DateTime JobEnd { get; set; }

        public DateTimeOffset LogDate { get; set; }

        public string ActiveWorksetName { get; set; }

        public int FamilyWorksetOpenCt { get; set; }

        public int FamilyWorksetEditCt { get; set; }

        public int StandardWorksetOpenCt { get; set; }

        public int StandardWorksetEditCt { get; set; }

        public int UserWorksetOpenCt { get; set; }

        public int UserWorksetEditCt { get; set; }

        public int ViewWorksetOpenCt { get; set; }

        public int ViewWorksetEditCt { get; set; }
    }

    /// <summary>
    /// One print job of a document: what printed and what failed, their counts and the job's start and end.
    /// </summary>
    public class LogPrintObj
    {
        public Guid DocSessionId { get; set; }

        public string UserName { get; set; }

        public int JobId { get; set; }

        public string Failed { get; set; }

        public int FailCt { get; set; }

        public string Printed { get; set; }

        public int PrintCt { get; set; }

        public DateTime JobStart { get; set; }

        public DateTime JobEnd { get; set; }
    }

    /// <summary>
    /// The machine a document session runs on: its network addresses and hardware, and the clock and file asked about.
    /// </summary>
    public class LogMachineObj
    {
        public Guid DocSessionId { get; set; }

        public int ClockId { get; set; }

        public string FilePath { get; set; }

        public string Mac { get; set; }

        public string Ipaddress { get; set; }

        public string ProcessorId { get; set; }

        public string MachineName { get; set; }

        public string Bios { get; set; }

        public string Cpu { get; set; }

        public string Hdd { get; set; }

        public string OperatingSystem { get; set; }

        public string Motherboard { get; set; }

        public int Ram { get; set; }

        public int Slots { get; set; }

        public string Video { get; set; }

        public DateTimeOffset LogDate { get; set; }
    }

    /// <summary>
    /// One element of one model warning: the warning's severity and text and the element's name, level and workset.
    /// </summary>
    public class LogWarningObj
    {
        public Guid DocSessionId { get; set; }

        public Guid WarningId { get; set; }

        public DateTimeOffset LogDate { get; set; }

        public string Severity { get; set; }

        public string Description { get; set; }

        public int ElementId { get; set; }

        public string ElementName { get; set; }

        public string LevelName { get; set; }

        public string Workset { get; set; }

        public string HashValue { get; set; }
    }

    /// <summary>
    /// A group of like warnings of a document: their description, their elements' ids (';'-separated) and their count.
    /// </summary>
    public class LogWarningSummaryObj
    {
        public Guid DocSessionId { get; set; }

        public Guid OrganizationId { get; set; }

        public string Description { get; set; }

        public string ElementIds { get; set; }

        public int WarningCt { get; set; }

        public DateTimeOffset LogDate { get; set; }
    }

    /// <summary>
    /// The hash of a warning row already recorded for a document session.
    /// </summary>
    public class WarningHashObj
    {
        public Guid DocSessionId { get; set; }

        public string HashValue { get; set; }
    }

    /// <summary>
    /// The number of views of one view type in a document.
    /// </summary>
    public class LogViewTypeObj
    {
        public Guid DocSessionId { get; set; }

        public string ViewTypeName { get; set; }

        public int ViewCt { get; set; }

        public DateTimeOffset LogDate { get; set; }
    }

    /// <summary>
    /// A file a document links to: its path, type and status as last saved.
    /// </summary>
    public class LogLinkObj
    {
        public Guid DocSessionId { get; set; }

        public string LinkPath { get; set; }

        public string LinkShortFileName { get; set; }

        public string LinkType { get; set; }

        public string LinkStatus { get; set; }

        public string UserName { get; set; }

        public DateTimeOffset LogDate { get; set; }
    }

    /// <summary>
    /// An add-in loaded in Revit during a document session.
    /// </summary>
    public class LogAddInObj
    {
        public Guid DocSessionId { get; set; }

        public string Name { get; set; }

        public DateTimeOffset LogDate { get; set; }
    }

    /// <summary>
    /// A model file as the service knows it, with the central file it belongs to.
    /// </summary>
    public class LogFileObj
    {
        public string CentralFilePath { get; set; }
    }

    /// <summary>
    /// A date range in which a clock is in effect, handed on with a document's close events.
    /// </summary>
    public class EffectiveDateRange
    {
    }

    /// <summary>
    /// The signed-in user of an organisation mapped to the Windows user name.
    /// </summary>
    public class UserMapObj
    {
        public Guid OrganizationId { get; set; }

        public Guid UserId { get; set; }

        public string DisplayName { get; set; }

        public string UserName { get; set; }
    }

    /// <summary>
    /// An element added, deleted or modified in a document, and when.
    /// </summary>
    public class MyElementInfo
    {
        public long ElementId { get; set; }

        public DateTime LogDateTime { get; set; }

        /// <summary>
        /// 0 added, 1 deleted, 2 modified.
        /// </summary>
        public int ActionType { get; set; }
    }
}
