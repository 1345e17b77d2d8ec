// Stand-in for Civil 3D's styles (AeccDbMgd.dll), written for this project: a style is an object of the drawing
// that belongs to one style collection of the document's style tree. The collection is not an object of its own: a
// style keeps its collection's key (its path in the tree, e.g. "LabelStyles.AlignmentLabelStyles.CurveLabelStyles")
// among its values, and a collection lists the styles of its drawing with that key, in the order they were added.
//
// Values of a style in the drawing file: Collection, Name, Description, CreateBy, DateCreated, ModifiedBy,
// DateModified (strings); a label style's child styles are its refs Child0, Child1, ...
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Civil
{
    /// <summary>
    /// What ExportTo does when the target drawing has a style of the same name in the same collection.
    /// </summary>
    public enum StyleConflictResolverType
    {
        /// <summary>The target's style stays as it is.</summary>
        Ignore = 0,

        /// <summary>The target's style takes the exported style's values.</summary>
        Override = 1
    }
}

namespace Autodesk.Civil.DatabaseServices.Styles
{
    /// <summary>
    /// A style: its name and description, who made and changed it and when.
    /// </summary>
    public class StyleBase : DBObject
    {
        internal StyleBase()
        {
        }

        internal string CollectionKey
        {
            get { return Get<string>("Collection"); }
            set { Set("Collection", value); }
        }

        public string Name
        {
            get { return Get("Name", string.Empty); }
            set { Set("Name", value); }
        }

        public string Description
        {
            get { return Get("Description", string.Empty); }
            set { Set("Description", value); }
        }

        public string CreateBy => Get("CreateBy", string.Empty);

        public string DateCreated => Get("DateCreated", string.Empty);

        public string ModifiedBy => Get("ModifiedBy", string.Empty);

        public string DateModified => Get("DateModified", string.Empty);

        /// <summary>
        /// Copies the style into another drawing, into the collection of the same key there, with the styles it refers
        /// to; a style of the same name already there is kept (Ignore) or takes this style's values (Override).
        /// </summary>
        public void ExportTo(Database database, StyleConflictResolverType resolver) => Export(database, resolver);

        internal ObjectId Export(Database target, StyleConflictResolverType resolver)
        {
            if (target == null) { throw new ArgumentNullException(nameof(target)); }
            if (target == Database) { return ObjectId; }
            var existing = StyleCollectionBase.Find(target, CollectionKey, Name);
            if (!existing.IsNull && resolver == StyleConflictResolverType.Ignore) { return existing; }
            var copy = existing.IsNull ? (StyleBase)Activator.CreateInstance(GetType(), true) : (StyleBase)target.GetObjectOf(existing);
            copy.Values.Clear();
            copy.Refs.Clear();
            foreach (var value in Values) { copy.Values[value.Key] = value.Value; }
            if (existing.IsNull) { target.Add(copy); }
            int index = 0;
            foreach (var child in Children().Where(c => !c.IsErased))
            {
                copy.SetRef("Child" + index++, ((StyleBase)Database.GetObjectOf(child)).Export(target, resolver));
            }
            return copy.ObjectId;
        }

        internal IEnumerable<ObjectId> Children()
        {
            for (int i = 0; Refs.ContainsKey("Child" + i); i++) { yield return GetRef("Child" + i); }
        }

        /// <summary>
        /// Marks the style as made now by the current user.
        /// </summary>
        internal void Stamp()
        {
            string now = DateTime.Now.ToString(CultureInfo.CurrentCulture);
            Set("CreateBy", Environment.UserName);
            Set("DateCreated", now);
            Set("ModifiedBy", Environment.UserName);
            Set("DateModified", now);
        }
    }

    /// <summary>
    /// A label style, with the child styles it refers to.
    /// </summary>
    public class LabelStyle : StyleBase
    {
        internal LabelStyle()
        {
        }

        public int ChildrenCount => Children().Count();

        public ObjectId this[int index] => index >= 0 && index < ChildrenCount
            ? GetRef("Child" + index)
            : throw new ArgumentOutOfRangeException(nameof(index));

        /// <summary>
        /// Adds a style of the same drawing as this style's last child.
        /// </summary>
        public void AddChild(ObjectId styleId)
        {
            if (!(styleId.IsValid && styleId.Database == Database && Database.GetObjectOf(styleId) is StyleBase))
            {
                throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.InvalidInput, "Not a style of this drawing.");
            }
            SetRef("Child" + ChildrenCount, styleId);
        }
    }

    /// <summary>
    /// The styles of one collection of a drawing's style tree: their ids, in the order they were added.
    /// </summary>
    public class StyleCollectionBase : IEnumerable<ObjectId>
    {
        private readonly Database _database;
        private readonly string _key;

        internal StyleCollectionBase(Database database, string key)
        {
            _database = database;
            _key = key;
        }

        public int Count => Styles(_database, _key).Count();

        /// <summary>
        /// Styles can be looked up only by name here, while Civil 3D's StyleCollectionBase can also
        /// be indexed by position.
        /// </summary>
        public ObjectId this[string name]
        {
            get
            {
                var id = Find(_database, _key, name);
                return id.IsNull ? throw new ArgumentException("No style named " + name + " in " + _key + ".", nameof(name)) : id;
            }
        }

        public bool Contains(string name) => !Find(_database, _key, name).IsNull;

        /// <summary>
        /// Adds a new style of the given name (label collections hold label styles).
        /// </summary>
        public ObjectId Add(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) { throw new ArgumentException("A style needs a name.", nameof(name)); }
            if (Contains(name)) { throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.DuplicateRecordName, "A style named " + name + " exists."); }
            StyleBase style = _key.StartsWith("LabelStyles.") || _key.StartsWith("LabelSetStyles.") ? new LabelStyle() : new StyleBase();
            style.CollectionKey = _key;
            style.Name = name;
            style.Stamp();
            return _database.Add(style);
        }

        public IEnumerator<ObjectId> GetEnumerator() => Styles(_database, _key).Select(s => s.ObjectId).ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private static IEnumerable<StyleBase> Styles(Database database, string key) =>
            database.Objects.Values.OfType<StyleBase>().Where(s => !s.IsErased && s.CollectionKey == key);

        internal static ObjectId Find(Database database, string key, string name) =>
            Styles(database, key).FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase))?.ObjectId ?? ObjectId.Null;
    }

    /// <summary>
    /// A node of the style tree: its collections and sub-nodes, keyed by their path from the tree's root.
    /// </summary>
    public abstract class StyleRootBase
    {
        internal StyleRootBase(Database database, string path)
        {
            Database = database;
            Path = path;
        }

        internal Database Database { get; }

        internal string Path { get; }

        internal string Key(string name) => Path.Length == 0 ? name : Path + "." + name;

        internal StyleCollectionBase Collection(string name) => new StyleCollectionBase(Database, Key(name));
    }


    public sealed class StylesRoot : StyleRootBase
    {
        internal StylesRoot(Database database, string path)
            : base(database, path)
        {
        }

        public StyleCollectionBase AlignmentStyles => Collection("AlignmentStyles");

        public StyleCollectionBase AssemblyStyles => Collection("AssemblyStyles");

        public BandStylesRoot BandStyles => new BandStylesRoot(Database, Key("BandStyles"));

        public StyleCollectionBase BuildingSiteStyles => Collection("BuildingSiteStyles");

        public StyleCollectionBase CantViewStyles => Collection("CantViewStyles");

        public StyleCollectionBase CatchmentStyles => Collection("CatchmentStyles");

        public StyleCollectionBase CodeSetStyles => Collection("CodeSetStyles");

        public StyleCollectionBase CorridorStyles => Collection("CorridorStyles");

        public StyleCollectionBase FeatureLineStyles => Collection("FeatureLineStyles");

        public StyleCollectionBase GradingStyles => Collection("GradingStyles");

        public StyleCollectionBase GroupPlotStyles => Collection("GroupPlotStyles");

        public StyleCollectionBase InterferenceStyles => Collection("InterferenceStyles");

        public StyleCollectionBase IntersectionStyles => Collection("IntersectionStyles");

        public LabelSetStylesRoot LabelSetStyles => new LabelSetStylesRoot(Database, Key("LabelSetStyles"));

        public LabelStylesRoot LabelStyles => new LabelStylesRoot(Database, Key("LabelStyles"));

        public StyleCollectionBase LinkStyles => Collection("LinkStyles");

        public StyleCollectionBase MarkerStyles => Collection("MarkerStyles");

        public StyleCollectionBase MassHaulLineStyles => Collection("MassHaulLineStyles");

        public StyleCollectionBase MassHaulViewStyles => Collection("MassHaulViewStyles");

        public StyleCollectionBase MatchLineStyles => Collection("MatchLineStyles");

        public StyleCollectionBase ParcelStyles => Collection("ParcelStyles");

        public StyleCollectionBase PipeStyles => Collection("PipeStyles");

        public StyleCollectionBase PointStyles => Collection("PointStyles");

        public StyleCollectionBase GetPressureAppurtenanceStyles() => Collection("PressureAppurtenanceStyles");

        public StyleCollectionBase GetPressureFittingStyles() => Collection("PressureFittingStyles");

        public StyleCollectionBase GetPressurePipeStyles() => Collection("PressurePipeStyles");

        public StyleCollectionBase ProfileStyles => Collection("ProfileStyles");

        public StyleCollectionBase ProfileViewBandSetStyles => Collection("ProfileViewBandSetStyles");

        public StyleCollectionBase ProfileViewStyles => Collection("ProfileViewStyles");

        public StyleCollectionBase ProjectionStyles => Collection("ProjectionStyles");

        public StyleCollectionBase SampleLineStyles => Collection("SampleLineStyles");

        public StyleCollectionBase SectionStyles => Collection("SectionStyles");

        public StyleCollectionBase SectionViewBandSetStyles => Collection("SectionViewBandSetStyles");

        public StyleCollectionBase SectionViewStyles => Collection("SectionViewStyles");

        public StyleCollectionBase ShapeStyles => Collection("ShapeStyles");

        public StyleCollectionBase SheetStyles => Collection("SheetStyles");

        public StyleCollectionBase SlopePatternStyles => Collection("SlopePatternStyles");

        public StyleCollectionBase StructureStyles => Collection("StructureStyles");

        public StyleCollectionBase SuperelevationViewStyles => Collection("SuperelevationViewStyles");

        public StyleCollectionBase SurfaceStyles => Collection("SurfaceStyles");

        public StyleCollectionBase SurveyFigureStyles => Collection("SurveyFigureStyles");

        public StyleCollectionBase SurveyNetworkStyles => Collection("SurveyNetworkStyles");

        public TableStylesRoot TableStyles => new TableStylesRoot(Database, Key("TableStyles"));

        public StyleCollectionBase ViewFrameStyles => Collection("ViewFrameStyles");
    }

    public sealed class BandStylesRoot : StyleRootBase
    {
        internal BandStylesRoot(Database database, string path)
            : base(database, path)
        {
        }

        public StyleCollectionBase ProfileViewHorizontalGeometryBandStyles => Collection("ProfileViewHorizontalGeometryBandStyles");

        public StyleCollectionBase ProfileViewPipeNetworkBandStyles => Collection("ProfileViewPipeNetworkBandStyles");

        public StyleCollectionBase GetProfileViewPressureNetworkBandStyles() => Collection("ProfileViewPressureNetworkBandStyles");

        public StyleCollectionBase ProfileViewProfileDataBandStyles => Collection("ProfileViewProfileDataBandStyles");

        public StyleCollectionBase ProfileViewSectionalDataBandStyles => Collection("ProfileViewSectionalDataBandStyles");

        public StyleCollectionBase ProfileViewSuperElevationBandStyles => Collection("ProfileViewSuperElevationBandStyles");

        public StyleCollectionBase ProfileViewVerticalGeometryBandStyles => Collection("ProfileViewVerticalGeometryBandStyles");

        public StyleCollectionBase SectionViewSectionDataBandStyles => Collection("SectionViewSectionDataBandStyles");

        public StyleCollectionBase SectionViewSegmentsBandStyles => Collection("SectionViewSegmentsBandStyles");
    }

    public sealed class LabelSetStylesRoot : StyleRootBase
    {
        internal LabelSetStylesRoot(Database database, string path)
            : base(database, path)
        {
        }

        public StyleCollectionBase AlignmentLabelSetStyles => Collection("AlignmentLabelSetStyles");

        public StyleCollectionBase ProfileLabelSetStyles => Collection("ProfileLabelSetStyles");

        public StyleCollectionBase SectionLabelSetStyles => Collection("SectionLabelSetStyles");
    }

    public sealed class LabelStylesRoot : StyleRootBase
    {
        internal LabelStylesRoot(Database database, string path)
            : base(database, path)
        {
        }

        public AlignmentLabelStylesRoot AlignmentLabelStyles => new AlignmentLabelStylesRoot(Database, Key("AlignmentLabelStyles"));

        public CatchmentLabelStylesRoot CatchmentLabelStyles => new CatchmentLabelStylesRoot(Database, Key("CatchmentLabelStyles"));

        public StyleCollectionBase GeneralCurveLabelStyles => Collection("GeneralCurveLabelStyles");

        public StyleCollectionBase GeneralLineLabelStyles => Collection("GeneralLineLabelStyles");

        public StyleCollectionBase GeneralLinkLabelStyles => Collection("GeneralLinkLabelStyles");

        public StyleCollectionBase GeneralMarkerLabelStyles => Collection("GeneralMarkerLabelStyles");

        public StyleCollectionBase GeneralNoteLabelStyles => Collection("GeneralNoteLabelStyles");

        public StyleCollectionBase GeneralShapeLabelStyles => Collection("GeneralShapeLabelStyles");

        public IntersectionLabelStylesRoot IntersectionLabelStyles => new IntersectionLabelStylesRoot(Database, Key("IntersectionLabelStyles"));

        public MatchLineLabelStylesRoot MatchLineLabelStyles => new MatchLineLabelStylesRoot(Database, Key("MatchLineLabelStyles"));

        public ParcelLabelStylesRoot ParcelLabelStyles => new ParcelLabelStylesRoot(Database, Key("ParcelLabelStyles"));

        public PipeLabelStylesRoot PipeLabelStyles => new PipeLabelStylesRoot(Database, Key("PipeLabelStyles"));

        public PointLabelStylesRoot PointLabelStyles => new PointLabelStylesRoot(Database, Key("PointLabelStyles"));

        public PressureAppurtenanceLabelStylesRoot GetPressureAppurtenanceLabelStyles() => new PressureAppurtenanceLabelStylesRoot(Database, Key("PressureAppurtenanceLabelStyles"));

        public PressureFittingLabelStylesRoot GetPressureFittingLabelStyles() => new PressureFittingLabelStylesRoot(Database, Key("PressureFittingLabelStyles"));

        public PressurePipeLabelStylesRoot GetPressurePipeLabelStyles() => new PressurePipeLabelStylesRoot(Database, Key("PressurePipeLabelStyles"));

        public ProfileLabelStylesRoot ProfileLabelStyles => new ProfileLabelStylesRoot(Database, Key("ProfileLabelStyles"));

        public ProfileViewLabelStylesRoot ProfileViewLabelStyles => new ProfileViewLabelStylesRoot(Database, Key("ProfileViewLabelStyles"));

        public ProjectionLabelStylesRoot ProjectionLabelStyles => new ProjectionLabelStylesRoot(Database, Key("ProjectionLabelStyles"));

        public SampleLineLabelStylesRoot SampleLineLabelStyles => new SampleLineLabelStylesRoot(Database, Key("SampleLineLabelStyles"));

        public SectionLabelStylesRoot SectionLabelStyles => new SectionLabelStylesRoot(Database, Key("SectionLabelStyles"));

        public SectionViewLabelStylesRoot SectionViewLabelStyles => new SectionViewLabelStylesRoot(Database, Key("SectionViewLabelStyles"));

        public StructureLabelStylesRoot StructureLabelStyles => new StructureLabelStylesRoot(Database, Key("StructureLabelStyles"));

        public SurfaceLabelStylesRoot SurfaceLabelStyles => new SurfaceLabelStylesRoot(Database, Key("SurfaceLabelStyles"));

        public SurveyLabelStylesRoot GetSurveyLabelStyles() => new SurveyLabelStylesRoot(Database, Key("SurveyLabelStyles"));

        public ViewFrameLabelStylesRoot ViewFrameLabelStyles => new ViewFrameLabelStylesRoot(Database, Key("ViewFrameLabelStyles"));
    }

    public sealed class AlignmentLabelStylesRoot : StyleRootBase
    {
        internal AlignmentLabelStylesRoot(Database database, string path)
            : base(database, path)
        {
        }

        public StyleCollectionBase CantCriticalPointsLabelStyles => Collection("CantCriticalPointsLabelStyles");

        public StyleCollectionBase CurveLabelStyles => Collection("CurveLabelStyles");

        public StyleCollectionBase DesignSpeedLabelStyles => Collection("DesignSpeedLabelStyles");

        public StyleCollectionBase GeometryPointLabelStyles => Collection("GeometryPointLabelStyles");

        public StyleCollectionBase LineLabelStyles => Collection("LineLabelStyles");

        public StyleCollectionBase MajorStationLabelStyles => Collection("MajorStationLabelStyles");

        public StyleCollectionBase MinorStationLabelStyles => Collection("MinorStationLabelStyles");

        public StyleCollectionBase PointOfIntersectionLabelStyles => Collection("PointOfIntersectionLabelStyles");

        public StyleCollectionBase SpiralLabelStyles => Collection("SpiralLabelStyles");

        public StyleCollectionBase StationEquationLabelStyles => Collection("StationEquationLabelStyles");

        public StyleCollectionBase StationOffsetLabelStyles => Collection("StationOffsetLabelStyles");

        public StyleCollectionBase SuperelevationCriticalPointsLabelStyles => Collection("SuperelevationCriticalPointsLabelStyles");

        public StyleCollectionBase TangentIntersectionLabelStyles => Collection("TangentIntersectionLabelStyles");

        public StyleCollectionBase VerticalGeometryPointLabelStyles => Collection("VerticalGeometryPointLabelStyles");
    }

    public sealed class CatchmentLabelStylesRoot : StyleRootBase
    {
        internal CatchmentLabelStylesRoot(Database database, string path)
            : base(database, path)
        {
        }

        public StyleCollectionBase AreaLabelStyles => Collection("AreaLabelStyles");

        public StyleCollectionBase FlowSegmentLabelStyles => Collection("FlowSegmentLabelStyles");
    }

    public sealed class IntersectionLabelStylesRoot : StyleRootBase
    {
        internal IntersectionLabelStylesRoot(Database database, string path)
            : base(database, path)
        {
        }

        public StyleCollectionBase LocationLabelStyles => Collection("LocationLabelStyles");
    }

    public sealed class MatchLineLabelStylesRoot : StyleRootBase
    {
        internal MatchLineLabelStylesRoot(Database database, string path)
            : base(database, path)
        {
        }

        public StyleCollectionBase LeftLabelStyles => Collection("LeftLabelStyles");

        public StyleCollectionBase RightLabelStyles => Collection("RightLabelStyles");
    }

    public sealed class ParcelLabelStylesRoot : StyleRootBase
    {
        internal ParcelLabelStylesRoot(Database database, string path)
            : base(database, path)
        {
        }

        public StyleCollectionBase AreaLabelStyles => Collection("AreaLabelStyles");

        public StyleCollectionBase CurveLabelStyles => Collection("CurveLabelStyles");

        public StyleCollectionBase LineLabelStyles => Collection("LineLabelStyles");
    }

    public sealed class PipeLabelStylesRoot : StyleRootBase
    {
        internal PipeLabelStylesRoot(Database database, string path)
            : base(database, path)
        {
        }

        public StyleCollectionBase CrossProfileLabelStyles => Collection("CrossProfileLabelStyles");

        public StyleCollectionBase CrossSectionLabelStyles => Collection("CrossSectionLabelStyles");

        public StyleCollectionBase PlanProfileLabelStyles => Collection("PlanProfileLabelStyles");
    }

    public sealed class PointLabelStylesRoot : StyleRootBase
    {
        internal PointLabelStylesRoot(Database database, string path)
            : base(database, path)
        {
        }

        public StyleCollectionBase LabelStyles => Collection("LabelStyles");
    }

    public sealed class PressureAppurtenanceLabelStylesRoot : StyleRootBase
    {
        internal PressureAppurtenanceLabelStylesRoot(Database database, string path)
            : base(database, path)
        {
        }

        public StyleCollectionBase LabelStyles => Collection("LabelStyles");
    }

    public sealed class PressureFittingLabelStylesRoot : StyleRootBase
    {
        internal PressureFittingLabelStylesRoot(Database database, string path)
            : base(database, path)
        {
        }

        public StyleCollectionBase LabelStyles => Collection("LabelStyles");
    }

    public sealed class PressurePipeLabelStylesRoot : StyleRootBase
    {
        internal PressurePipeLabelStylesRoot(Database database, string path)
            : base(database, path)
        {
        }

        public StyleCollectionBase CrossingProfileLabelStyles => Collection("CrossingProfileLabelStyles");

        public StyleCollectionBase CrossingSectionLabelStyles => Collection("CrossingSectionLabelStyles");

        public StyleCollectionBase PlanProfileLabelStyles => Collection("PlanProfileLabelStyles");
    }

    public sealed class ProfileLabelStylesRoot : StyleRootBase
    {
        internal ProfileLabelStylesRoot(Database database, string path)
            : base(database, path)
        {
        }

        public StyleCollectionBase CurveLabelStyles => Collection("CurveLabelStyles");

        public StyleCollectionBase GradeBreakLabelStyles => Collection("GradeBreakLabelStyles");

        public StyleCollectionBase HorizontalGeometryPointLabelStyles => Collection("HorizontalGeometryPointLabelStyles");

        public StyleCollectionBase LineLabelStyles => Collection("LineLabelStyles");

        public StyleCollectionBase MajorStationLabelStyles => Collection("MajorStationLabelStyles");

        public StyleCollectionBase MinorStationLabelStyles => Collection("MinorStationLabelStyles");
    }

    public sealed class ProfileViewLabelStylesRoot : StyleRootBase
    {
        internal ProfileViewLabelStylesRoot(Database database, string path)
            : base(database, path)
        {
        }

        public StyleCollectionBase DepthLabelStyles => Collection("DepthLabelStyles");

        public StyleCollectionBase StationElevationLabelStyles => Collection("StationElevationLabelStyles");
    }

    public sealed class ProjectionLabelStylesRoot : StyleRootBase
    {
        internal ProjectionLabelStylesRoot(Database database, string path)
            : base(database, path)
        {
        }

        public StyleCollectionBase ProfileViewProjectionLabelStyles => Collection("ProfileViewProjectionLabelStyles");

        public StyleCollectionBase SectionViewProjectionLabelStyles => Collection("SectionViewProjectionLabelStyles");
    }

    public sealed class SampleLineLabelStylesRoot : StyleRootBase
    {
        internal SampleLineLabelStylesRoot(Database database, string path)
            : base(database, path)
        {
        }

        public StyleCollectionBase LabelStyles => Collection("LabelStyles");
    }

    public sealed class SectionLabelStylesRoot : StyleRootBase
    {
        internal SectionLabelStylesRoot(Database database, string path)
            : base(database, path)
        {
        }

        public StyleCollectionBase CorridorPointLabelStyles => Collection("CorridorPointLabelStyles");

        public StyleCollectionBase GradeBreakLabelStyles => Collection("GradeBreakLabelStyles");

        public StyleCollectionBase MajorOffsetLabelStyles => Collection("MajorOffsetLabelStyles");

        public StyleCollectionBase MinorOffsetLabelStyles => Collection("MinorOffsetLabelStyles");

        public StyleCollectionBase SegmentLabelStyles => Collection("SegmentLabelStyles");
    }

    public sealed class SectionViewLabelStylesRoot : StyleRootBase
    {
        internal SectionViewLabelStylesRoot(Database database, string path)
            : base(database, path)
        {
        }

        public StyleCollectionBase GradeLabelStyles => Collection("GradeLabelStyles");

        public StyleCollectionBase OffsetElevationLabelStyles => Collection("OffsetElevationLabelStyles");
    }

    public sealed class StructureLabelStylesRoot : StyleRootBase
    {
        internal StructureLabelStylesRoot(Database database, string path)
            : base(database, path)
        {
        }

        public StyleCollectionBase LabelStyles => Collection("LabelStyles");
    }

    public sealed class SurfaceLabelStylesRoot : StyleRootBase
    {
        internal SurfaceLabelStylesRoot(Database database, string path)
            : base(database, path)
        {
        }

        public StyleCollectionBase ContourLabelStyles => Collection("ContourLabelStyles");

        public StyleCollectionBase SlopeLabelStyles => Collection("SlopeLabelStyles");

        public StyleCollectionBase SpotElevationLabelStyles => Collection("SpotElevationLabelStyles");

        public StyleCollectionBase WatershedLabelStyles => Collection("WatershedLabelStyles");
    }

    public sealed class SurveyLabelStylesRoot : StyleRootBase
    {
        internal SurveyLabelStylesRoot(Database database, string path)
            : base(database, path)
        {
        }

        public StyleCollectionBase CurveLabelStyles => Collection("CurveLabelStyles");

        public StyleCollectionBase FigureLabelStyles => Collection("FigureLabelStyles");

        public StyleCollectionBase LineLabelStyles => Collection("LineLabelStyles");
    }

    public sealed class ViewFrameLabelStylesRoot : StyleRootBase
    {
        internal ViewFrameLabelStylesRoot(Database database, string path)
            : base(database, path)
        {
        }

        public StyleCollectionBase LabelStyles => Collection("LabelStyles");
    }

    public sealed class TableStylesRoot : StyleRootBase
    {
        internal TableStylesRoot(Database database, string path)
            : base(database, path)
        {
        }

        public StyleCollectionBase AlignmentCurveTableStyles => Collection("AlignmentCurveTableStyles");

        public StyleCollectionBase AlignmentLineTableStyles => Collection("AlignmentLineTableStyles");

        public StyleCollectionBase AlignmentSegmentTableStyles => Collection("AlignmentSegmentTableStyles");

        public StyleCollectionBase AlignmentSpiralTableStyles => Collection("AlignmentSpiralTableStyles");

        public StyleCollectionBase ParcelAreaTableStyles => Collection("ParcelAreaTableStyles");

        public StyleCollectionBase ParcelCurveTableStyles => Collection("ParcelCurveTableStyles");

        public StyleCollectionBase ParcelLineTableStyles => Collection("ParcelLineTableStyles");

        public StyleCollectionBase ParcelSegmentTableStyles => Collection("ParcelSegmentTableStyles");

        public StyleCollectionBase PipeTableStyles => Collection("PipeTableStyles");

        public StyleCollectionBase PointTableStyles => Collection("PointTableStyles");

        public StyleCollectionBase GetPressureAppurtenanceTableStyles() => Collection("PressureAppurtenanceTableStyles");

        public StyleCollectionBase GetPressureFittingTableStyles() => Collection("PressureFittingTableStyles");

        public StyleCollectionBase GetPressurePipeTableStyles() => Collection("PressurePipeTableStyles");

        public StyleCollectionBase QuantityTakeoffMaterialTableStyles => Collection("QuantityTakeoffMaterialTableStyles");

        public StyleCollectionBase QuantityTakeoffTotalVolumeTableStyles => Collection("QuantityTakeoffTotalVolumeTableStyles");

        public StyleCollectionBase SectionViewMaterialTableStyles => Collection("SectionViewMaterialTableStyles");

        public StyleCollectionBase SectionViewTotalVolumeTableStyles => Collection("SectionViewTotalVolumeTableStyles");

        public StyleCollectionBase StructureTableStyles => Collection("StructureTableStyles");

        public StyleCollectionBase SurfaceContourTableStyles => Collection("SurfaceContourTableStyles");

        public StyleCollectionBase SurfaceDirectionTableStyles => Collection("SurfaceDirectionTableStyles");

        public StyleCollectionBase SurfaceElevationTableStyles => Collection("SurfaceElevationTableStyles");

        public StyleCollectionBase SurfaceSlopeArrowContourTableStyles => Collection("SurfaceSlopeArrowContourTableStyles");

        public StyleCollectionBase SurfaceSlopeTableStyles => Collection("SurfaceSlopeTableStyles");

        public StyleCollectionBase SurfaceUserDefinedContourTableStyles => Collection("SurfaceUserDefinedContourTableStyles");

        public StyleCollectionBase SurfaceWatershedTableStyles => Collection("SurfaceWatershedTableStyles");
    }
}
