// Stand-in for the Revit API (RevitAPI.dll), written for this project: not Autodesk's code.
// Worksets, warnings, linked files, the project location and the spatial elements. The document file holds
// worksets as &lt;Workset id="1" name="Shared Levels" kind="UserWorkset" open="true" editable="true" /&gt;, warnings as
// &lt;Warning severity="Warning" text="..." elements="3;4" additional="5" /&gt; and linked files as
// &lt;Link id="20" type="RevitLink" path="C:\links\site.rvt" status="Loaded" /&gt;.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public enum WorksetKind
    {
        OtherWorkset,
        UserWorkset,
        FamilyWorkset,
        StandardWorkset,
        ViewWorkset
    }

    public class WorksetId : IEquatable<WorksetId>
    {
        public static readonly WorksetId InvalidWorksetId = new WorksetId(-1);

        public WorksetId(int id)
        {
            IntegerValue = id;
        }

        public int IntegerValue { get; }

        public bool Equals(WorksetId other) => !ReferenceEquals(other, null) && other.IntegerValue == IntegerValue;

        public override bool Equals(object obj) => Equals(obj as WorksetId);

        public override int GetHashCode() => IntegerValue;

        public override string ToString() => IntegerValue.ToString();

        public static bool operator ==(WorksetId a, WorksetId b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);

        public static bool operator !=(WorksetId a, WorksetId b) => !(a == b);
    }

    public class Workset
    {
        internal Workset(WorksetId id, string name, WorksetKind kind, bool isOpen, bool isEditable)
        {
            Id = id;
            Name = name;
            Kind = kind;
            IsOpen = isOpen;
            IsEditable = isEditable;
        }

        public WorksetId Id { get; }

        public string Name { get; }

        public WorksetKind Kind { get; }

        public bool IsOpen { get; }

        public bool IsEditable { get; }

        /// <summary>
        /// Always true in this stub; in Revit it turns false once the workset it wraps is no longer
        /// valid, for example after its document is closed.
        /// </summary>
        public bool IsValidObject => true;

        internal XElement ToXml() => new XElement("Workset", new XAttribute("id", Id.IntegerValue), new XAttribute("name", Name), new XAttribute("kind", Kind), new XAttribute("open", IsOpen), new XAttribute("editable", IsEditable));

        internal static Workset FromXml(XElement x) => new Workset(new WorksetId((int)x.Attribute("id")), (string)x.Attribute("name"),
            (WorksetKind)Enum.Parse(typeof(WorksetKind), (string)x.Attribute("kind") ?? nameof(WorksetKind.UserWorkset)), (bool?)x.Attribute("open") ?? true, (bool?)x.Attribute("editable") ?? true);
    }

    public class WorksetTable
    {
        private readonly Document _document;

        internal WorksetTable(Document document)
        {
            _document = document;
        }

        public Workset GetWorkset(WorksetId id) => _document.Worksets.FirstOrDefault(w => w.Id == id) ?? throw new ArgumentException("No workset has this id.");

        /// <summary>
        /// The first user workset.
        /// </summary>
        public WorksetId GetActiveWorksetId() => _document.Worksets.FirstOrDefault(w => w.Kind == WorksetKind.UserWorkset)?.Id ?? WorksetId.InvalidWorksetId;
    }

    public class FilteredWorksetCollector : IEnumerable<Workset>
    {
        private IEnumerable<Workset> _worksets;

        public FilteredWorksetCollector(Document document)
        {
            _worksets = document.Worksets;
        }

        public FilteredWorksetCollector OfKind(WorksetKind worksetKind)
        {
            _worksets = _worksets.Where(w => w.Kind == worksetKind);
            return this;
        }

        public IList<Workset> ToWorksets() => _worksets.ToList();

        /// <summary>
        /// Each enumeration takes a fresh list of the filtered worksets, so a collector can be
        /// enumerated more than once; OfKind calls chain as an AND of kinds, and two different
        /// kinds leave it empty.
        /// </summary>
        public IEnumerator<Workset> GetEnumerator() => _worksets.ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class FailureMessage
    {
        private readonly string _description;
        private readonly FailureSeverity _severity;
        private readonly ICollection<ElementId> _failingElements;
        private readonly ICollection<ElementId> _additionalElements;

        internal FailureMessage(string description, FailureSeverity severity, ICollection<ElementId> failingElements, ICollection<ElementId> additionalElements)
        {
            _description = description;
            _severity = severity;
            _failingElements = failingElements;
            _additionalElements = additionalElements;
        }

        public ICollection<ElementId> GetAdditionalElements() => _additionalElements;

        public string GetDescriptionText() => _description;

        public FailureSeverity GetSeverity() => _severity;

        public ICollection<ElementId> GetFailingElements() => _failingElements;

        internal XElement ToXml() => new XElement("Warning", new XAttribute("severity", _severity), new XAttribute("text", _description),
            new XAttribute("elements", string.Join(";", _failingElements)), new XAttribute("additional", string.Join(";", _additionalElements)));

        internal static FailureMessage FromXml(XElement x) => new FailureMessage((string)x.Attribute("text"),
            (FailureSeverity)Enum.Parse(typeof(FailureSeverity), (string)x.Attribute("severity") ?? nameof(FailureSeverity.Warning)), Ids(x, "elements"), Ids(x, "additional"));

        private static ICollection<ElementId> Ids(XElement x, string attribute) =>
            ((string)x.Attribute(attribute) ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(i => new ElementId(int.Parse(i))).ToList();
    }

    public enum ExternalFileReferenceType
    {
        CADLink,
        DWFMarkup,
        RevitLink,
        KeynoteTable
    }

    public enum LinkedFileStatus
    {
        Invalid,
        Loaded,
        NotFound,
        Unloaded
    }

    public class ExternalFileReference
    {
        private readonly string _path;
        private readonly LinkedFileStatus _status;

        internal ExternalFileReference(ExternalFileReferenceType type, string path, LinkedFileStatus status)
        {
            ExternalFileReferenceType = type;
            _path = path;
            _status = status;
        }

        public ExternalFileReferenceType ExternalFileReferenceType { get; }

        public ModelPath GetPath() => ModelPathUtils.ConvertUserVisiblePathToModelPath(_path);

        public LinkedFileStatus GetLinkedFileStatus() => _status;
    }

    /// <summary>
    /// The linked files that a document file records (its Link entries), read from the file without opening it.
    /// </summary>
    public class TransmissionData
    {
        private readonly Dictionary<ElementId, ExternalFileReference> _references;

        private TransmissionData(Dictionary<ElementId, ExternalFileReference> references)
        {
            _references = references;
        }

        public static TransmissionData ReadTransmissionData(ModelPath path) =>
            new TransmissionData(DocumentFile.LoadXml(ModelPathUtils.ConvertModelPathToUserVisiblePath(path)).Elements("Link").ToDictionary(
                l => new ElementId((int)l.Attribute("id")),
                l => new ExternalFileReference((ExternalFileReferenceType)Enum.Parse(typeof(ExternalFileReferenceType), (string)l.Attribute("type")), (string)l.Attribute("path"),
                    (LinkedFileStatus)Enum.Parse(typeof(LinkedFileStatus), (string)l.Attribute("status") ?? nameof(LinkedFileStatus.Loaded)))));

        public ICollection<ElementId> GetAllExternalFileReferenceIds() => _references.Keys.ToList();

        public ExternalFileReference GetLastSavedReferenceData(ElementId elementId) => _references[elementId];
    }

    public class ProjectPosition
    {
        internal ProjectPosition(double eastWest, double northSouth, double elevation, double angle)
        {
            EastWest = eastWest;
            NorthSouth = northSouth;
            Elevation = elevation;
            Angle = angle;
        }

        public double EastWest { get; }

        public double NorthSouth { get; }

        public double Elevation { get; }

        public double Angle { get; }
    }

    public class SiteLocation
    {
        internal SiteLocation(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    /// <summary>
    /// The shared coordinates of the project (EastWest, NorthSouth, Elevation, Angle) and its site (Latitude and
    /// Longitude, in radians).
    /// </summary>
    public class ProjectLocation : Element
    {
        internal ProjectLocation()
        {
        }

        public ProjectPosition GetProjectPosition(XYZ point) => new ProjectPosition(Get<double>("EastWest") + point.X, Get<double>("NorthSouth") + point.Y, Get<double>("Elevation") + point.Z, Get<double>("Angle"));

        public SiteLocation GetSiteLocation() => new SiteLocation(Get<double>("Latitude"), Get<double>("Longitude"));
    }

    public class BasePoint : Element
    {
        internal BasePoint()
        {
        }

        public bool IsShared => Get<bool>(nameof(IsShared));
    }

    public abstract class Location
    {
    }

    public class LocationPoint : Location
    {
        internal LocationPoint(XYZ point)
        {
            Point = point;
        }

        public XYZ Point { get; }
    }

    /// <summary>
    /// A room or space: its Area and Number parameters, its Level ref, and a location when it has a Point.
    /// </summary>
    public class SpatialElement : Element
    {
        internal SpatialElement()
        {
        }

        public double Area => Get<double>(nameof(Area));

        public string Number => Get<string>(nameof(Number));

        public Level Level => Document.GetElement(LevelId) as Level;
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    public class Room : SpatialElement { internal Room() { } }

    public class RoomFilter : ElementFilter
    {
        internal override bool Passes(Element element) => element is Room;
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class Space : SpatialElement { internal Space() { } }

    public class SpaceFilter : ElementFilter
    {
        internal override bool Passes(Element element) => element is Space;
    }
}
