// Stand-in for the Revit API (RevitAPI.dll), written for this project: not Autodesk's code.
// The element classes: their properties are the element's parameters (or Refs, for element ids) of the same name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Has fewer members than Revit's ViewType, so views of other kinds, such as a panel schedule,
    /// have no value here.
    /// </summary>
    public enum ViewType
    {
        Undefined,
        FloorPlan,
        CeilingPlan,
        Elevation,
        ThreeD,
        Schedule,
        DrawingSheet,
        Report,
        DraftingView,
        Legend,
        EngineeringPlan,
        AreaPlan,
        Section,
        Detail,
        Rendering,
        Walkthrough
    }

    public class View : Element
    {
        internal View()
        {
        }

        public bool IsTemplate => Get<bool>(nameof(IsTemplate));

        public int Scale
        {
            get { return Get<int?>(nameof(Scale)) ?? 1; }
            set { Set(nameof(Scale), value); }
        }

        /// <summary>
        /// Without a ViewType parameter, any view other than a sheet, drafting view or schedule
        /// reads as FloorPlan, whatever it really is.
        /// </summary>
        public ViewType ViewType => LookupParameter(nameof(ViewType)) != null ? Get<ViewType>(nameof(ViewType))
            : this is ViewSheet ? ViewType.DrawingSheet : this is ViewDrafting ? ViewType.DraftingView : this is ViewSchedule ? ViewType.Schedule : ViewType.FloorPlan;

        /// <summary>
        /// The view's extent on the sheet: from its OutlineMin and OutlineMax points (a unit square when not given).
        /// </summary>
        /// <summary>
        /// The view's filters: the ids in its Filters parameter, separated by ';'.
        /// </summary>
        public ICollection<ElementId> GetFilters() => (Get<string>("Filters") ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(i => new ElementId(int.Parse(i))).ToList();

        public BoundingBoxUV Outline
        {
            get
            {
                var min = Get<XYZ>("OutlineMin") ?? XYZ.Zero;
                var max = Get<XYZ>("OutlineMax") ?? new XYZ(1, 1, 0);
                return new BoundingBoxUV(min.X, min.Y, max.X, max.Y);
            }
        }
    }

    public class GraphicsStyle : Element
    {
        internal GraphicsStyle()
        {
        }
    }

    public class LinePatternElement : Element
    {
        internal LinePatternElement()
        {
        }
    }

    public class ParameterFilterElement : Element
    {
        internal ParameterFilterElement()
        {
        }
    }

    public enum UnitSystem
    {
        Imperial,
        Metric
    }

    /// <summary>
    /// Has only a few of Revit's ViewFamily members; Revit also has Elevation, Section, Legend and
    /// others.
    /// </summary>
    public enum ViewFamily
    {
        Invalid,
        Drafting,
        FloorPlan,
        ThreeDimensional,
        Sheet
    }

    public class ViewFamilyType : ElementType
    {
        internal ViewFamilyType()
        {
        }

        public ViewFamily ViewFamily
        {
            get { return Get<ViewFamily>(nameof(ViewFamily)); }
            internal set { Set(nameof(ViewFamily), value); }
        }
    }

    public class ViewDrafting : View
    {
        internal ViewDrafting()
        {
        }

        /// <summary>
        /// The view family type id is ignored and every new view is named Drafting 1. Revit gives
        /// the view that type and a name not yet used in the document.
        /// </summary>
        public static ViewDrafting Create(Document document, ElementId viewFamilyTypeId)
        {
            var view = (ViewDrafting)document.Add(new ViewDrafting());
            view.InitName("Drafting 1");
            return view;
        }
    }

    public class ViewSheet : View
    {
        internal ViewSheet()
        {
        }

        public string SheetNumber
        {
            get { return Get<string>(nameof(SheetNumber)); }
            set { Set(nameof(SheetNumber), value); }
        }

        /// <summary>
        /// The title block type id is ignored, so no title block is placed, and the sheet number is
        /// the new element's id. Revit places an instance of the given title block and picks the
        /// next free sheet number.
        /// </summary>
        public static ViewSheet Create(Document document, ElementId titleBlockTypeId)
        {
            var sheet = (ViewSheet)document.Add(new ViewSheet());
            sheet.InitName("Unnamed");
            sheet.SheetNumber = sheet.Id.IntegerValue.ToString();
            return sheet;
        }

        public ICollection<ElementId> GetAllViewports() => Document.Elements.OfType<Viewport>().Where(v => v.OwnerViewId == Id).Select(v => v.Id).ToList();

        public ISet<ElementId> GetAllPlacedViews() => new HashSet<ElementId>(Document.Elements.OfType<Viewport>().Where(v => v.OwnerViewId == Id).Select(v => v.ViewId));
    }

    public class ViewSchedule : View
    {
        internal ViewSchedule()
        {
        }

        public ScheduleDefinition Definition => new ScheduleDefinition(this);

        public bool IsTitleblockRevisionSchedule => Get<bool>(nameof(IsTitleblockRevisionSchedule));
    }

    public class ScheduleFieldId
    {
        internal ScheduleFieldId(int index)
        {
            IntegerValue = index;
        }

        public int IntegerValue { get; }
    }

    /// <summary>
    /// A schedule's category (its CategoryId ref) and fields: its Fields parameter lists the parameter ids shown,
    /// separated by ';'.
    /// </summary>
    public class ScheduleDefinition
    {
        private readonly ViewSchedule _schedule;

        internal ScheduleDefinition(ViewSchedule schedule)
        {
            _schedule = schedule;
        }

        public ElementId CategoryId => _schedule.GetRef(nameof(CategoryId));

        private string[] Fields => (_schedule.Get<string>("Fields") ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

        public IList<ScheduleFieldId> GetFieldOrder() => Enumerable.Range(0, Fields.Length).Select(i => new ScheduleFieldId(i)).ToList();

        public ScheduleField GetField(ScheduleFieldId fieldId) => new ScheduleField(new ElementId(int.Parse(Fields[fieldId.IntegerValue])));
    }

    public class ScheduleField
    {
        private readonly ElementId _parameterId;

        internal ScheduleField(ElementId parameterId)
        {
            _parameterId = parameterId;
        }

        public ElementId ParameterId => _parameterId;

        public IList<TableCellCombinedParameterData> GetCombinedParameters() => new List<TableCellCombinedParameterData> { new TableCellCombinedParameterData { ParamId = _parameterId } };
    }

    public class TableCellCombinedParameterData
    {
        public ElementId ParamId { get; set; }
    }

    public class ScheduleSheetInstance : Element
    {
        internal ScheduleSheetInstance()
        {
        }

        public ElementId ScheduleId => GetRef(nameof(ScheduleId));

        public static ScheduleSheetInstance Create(Document document, ElementId viewSheetId, ElementId scheduleId, XYZ origin)
        {
            var instance = (ScheduleSheetInstance)document.Add(new ScheduleSheetInstance { OwnerViewId = viewSheetId });
            instance.SetRef(nameof(ScheduleId), scheduleId);
            instance.Set("Point", origin);
            return instance;
        }
    }

    public enum ViewportRotation
    {
        None,
        Clockwise,
        Counterclockwise
    }

    /// <summary>
    /// A view placed on a sheet (its owner view): its box is BoxSize wide and high around BoxCenter, with the label
    /// under it.
    /// </summary>
    public class Viewport : Element
    {
        internal Viewport()
        {
        }

        public ElementId ViewId => GetRef(nameof(ViewId));

        public ElementId SheetId => OwnerViewId;

        public ViewportRotation Rotation
        {
            get { return Get<ViewportRotation>(nameof(Rotation)); }
            set { Set(nameof(Rotation), value); }
        }

        /// <summary>
        /// The view is placed without Revit's check that it may go on the sheet, so a view already
        /// on a sheet is placed again instead of raising an exception.
        /// </summary>
        public static Viewport Create(Document document, ElementId viewSheetId, ElementId viewId, XYZ point)
        {
            // A new viewport has the document's first viewport type, as a default type.
            var type = document.Elements.OfType<ElementType>().FirstOrDefault(t => t.CategoryValue == nameof(BuiltInCategory.OST_Viewports));
            var viewport = (Viewport)document.Add(new Viewport { OwnerViewId = viewSheetId, TypeId = type?.Id });
            viewport.SetRef(nameof(ViewId), viewId);
            viewport.SetBoxCenter(point);
            return viewport;
        }

        public XYZ GetBoxCenter() => Get<XYZ>("BoxCenter") ?? XYZ.Zero;

        public void SetBoxCenter(XYZ newCenterPoint) => Set("BoxCenter", newCenterPoint);

        private XYZ HalfSize => (Get<XYZ>("BoxSize") ?? new XYZ(1, 1, 0)) / 2;

        public Outline GetBoxOutline() => new Outline(GetBoxCenter() - HalfSize, GetBoxCenter() + HalfSize);

        /// <summary>
        /// The title under the box: as long as the view's name in 3/32" text (at most the box's width), 1/4" high.
        /// </summary>
        public Outline GetLabelOutline()
        {
            var box = GetBoxOutline();
            double length = Math.Min(box.MaximumPoint.X - box.MinimumPoint.X, ((Document.GetElement(ViewId)?.Name ?? string.Empty).Length + 2) * 0.0065);
            return new Outline(new XYZ(box.MinimumPoint.X, box.MinimumPoint.Y - 0.0208, 0), new XYZ(box.MinimumPoint.X + length, box.MinimumPoint.Y, 0));
        }
    }

    public class Family : Element
    {
        internal Family()
        {
        }

        public Category FamilyCategory => Category;

        public bool IsInPlace => Get<bool>(nameof(IsInPlace));

        public ISet<ElementId> GetFamilySymbolIds() => new HashSet<ElementId>(Document.Elements.OfType<FamilySymbol>().Where(s => s.FamilyId == Id).Select(s => s.Id));
    }

    public class FamilySymbol : ElementType
    {
        internal FamilySymbol()
        {
        }

        internal ElementId FamilyId
        {
            get { return GetRef("Family"); }
            set { Refs["Family"] = value; }
        }

        public Family Family => Document.GetElement(FamilyId) as Family;
    }

    public class FamilyInstance : Element
    {
        internal FamilyInstance()
        {
        }

        public FamilySymbol Symbol => Document.GetElement(GetTypeId()) as FamilySymbol;
    }

    public class Material : Element
    {
        internal Material()
        {
        }

        public Color Color { get { return Get<Color>(nameof(Color)); } set { Set(nameof(Color), value); } }
        public int Transparency { get { return Get<int>(nameof(Transparency)); } set { Set(nameof(Transparency), value); } }
        public int Shininess { get { return Get<int>(nameof(Shininess)); } set { Set(nameof(Shininess), value); } }
        public int Smoothness { get { return Get<int>(nameof(Smoothness)); } set { Set(nameof(Smoothness), value); } }
        public string MaterialCategory { get { return Get<string>(nameof(MaterialCategory)); } set { Set(nameof(MaterialCategory), value); } }
        public string MaterialClass { get { return Get<string>(nameof(MaterialClass)); } set { Set(nameof(MaterialClass), value); } }
        public Color CutForegroundPatternColor { get { return Get<Color>(nameof(CutForegroundPatternColor)); } set { Set(nameof(CutForegroundPatternColor), value); } }
        public Color CutBackgroundPatternColor { get { return Get<Color>(nameof(CutBackgroundPatternColor)); } set { Set(nameof(CutBackgroundPatternColor), value); } }
        public Color SurfaceForegroundPatternColor { get { return Get<Color>(nameof(SurfaceForegroundPatternColor)); } set { Set(nameof(SurfaceForegroundPatternColor), value); } }
        public Color SurfaceBackgroundPatternColor { get { return Get<Color>(nameof(SurfaceBackgroundPatternColor)); } set { Set(nameof(SurfaceBackgroundPatternColor), value); } }
        public ElementId CutForegroundPatternId { get { return GetRef(nameof(CutForegroundPatternId)); } set { SetRef(nameof(CutForegroundPatternId), value); } }
        public ElementId CutBackgroundPatternId { get { return GetRef(nameof(CutBackgroundPatternId)); } set { SetRef(nameof(CutBackgroundPatternId), value); } }
        public ElementId SurfaceForegroundPatternId { get { return GetRef(nameof(SurfaceForegroundPatternId)); } set { SetRef(nameof(SurfaceForegroundPatternId), value); } }
        public ElementId SurfaceBackgroundPatternId { get { return GetRef(nameof(SurfaceBackgroundPatternId)); } set { SetRef(nameof(SurfaceBackgroundPatternId), value); } }
        public ElementId AppearanceAssetId { get { return GetRef(nameof(AppearanceAssetId)); } set { SetRef(nameof(AppearanceAssetId), value); } }
        public ElementId StructuralAssetId { get { return GetRef(nameof(StructuralAssetId)); } set { SetRef(nameof(StructuralAssetId), value); } }
        public ElementId ThermalAssetId { get { return GetRef(nameof(ThermalAssetId)); } set { SetRef(nameof(ThermalAssetId), value); } }
    }

    public class AppearanceAssetElement : Element
    {
        internal AppearanceAssetElement()
        {
        }

        /// <summary>
        /// The rendering asset: named after the element, with its string parameters as properties.
        /// </summary>
        public Visual.Asset GetRenderingAsset() => new Visual.Asset(Name, Get<string>("LibraryName") ?? string.Empty,
            ParameterList.Where(p => p.StorageType == StorageType.String && p.Definition.Name != "LibraryName").Select(p => (Visual.AssetProperty)new Visual.AssetPropertyString(p.Definition.Name, p.AsString())));
    }

    public class PropertySetElement : Element
    {
        internal PropertySetElement()
        {
        }

        public StructuralAsset GetStructuralAsset() => new StructuralAsset(Get<string>("StructuralAsset") ?? Name);

        public ThermalAsset GetThermalAsset() => new ThermalAsset(Get<string>("ThermalAsset") ?? Name);
    }

    public class StructuralAsset
    {
        internal StructuralAsset(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }

    public class ThermalAsset
    {
        internal ThermalAsset(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }

    public enum FillPatternTarget
    {
        Drafting,
        Model
    }

    public class FillPattern
    {
        public FillPattern(string name, FillPatternTarget target)
        {
            Name = name;
            Target = target;
        }

        public string Name { get; set; }

        public FillPatternTarget Target { get; set; }
    }

    public class FillPatternElement : Element
    {
        internal FillPatternElement()
        {
        }

        public FillPattern GetFillPattern() => new FillPattern(Name, Get<FillPatternTarget>("Target"));

        public static FillPatternElement Create(Document document, FillPattern fillPattern)
        {
            var element = (FillPatternElement)document.Add(new FillPatternElement());
            element.InitName(fillPattern.Name);
            element.Set("Target", fillPattern.Target);
            return element;
        }
    }

    public class FilledRegionType : ElementType
    {
        internal FilledRegionType()
        {
        }

        public ElementId ForegroundPatternId { get { return GetRef(nameof(ForegroundPatternId)); } set { SetRef(nameof(ForegroundPatternId), value); } }
        public ElementId BackgroundPatternId { get { return GetRef(nameof(BackgroundPatternId)); } set { SetRef(nameof(BackgroundPatternId), value); } }
        public Color ForegroundPatternColor { get { return Get<Color>(nameof(ForegroundPatternColor)); } set { Set(nameof(ForegroundPatternColor), value); } }
        public Color BackgroundPatternColor { get { return Get<Color>(nameof(BackgroundPatternColor)); } set { Set(nameof(BackgroundPatternColor), value); } }
        public int LineWeight { get { return Get<int>(nameof(LineWeight)); } set { Set(nameof(LineWeight), value); } }
    }

    public class FilledRegion : Element
    {
        internal FilledRegion()
        {
        }
    }

    public class TextNote : Element
    {
        internal TextNote()
        {
        }

        public TextNoteType TextNoteType
        {
            get { return Document.GetElement(GetTypeId()) as TextNoteType; }
            set { ChangeTypeId(value.Id); }
        }

        public string Text
        {
            get { return Get<string>(nameof(Text)); }
            set { Set(nameof(Text), value); }
        }

        /// <summary>
        /// The position is not stored, so the note has no location, whereas Revit places the note
        /// at that point.
        /// </summary>
        public static TextNote Create(Document document, ElementId viewId, XYZ position, string text, ElementId typeId)
        {
            var note = (TextNote)document.Add(new TextNote { OwnerViewId = viewId, TypeId = typeId });
            note.InitName("Text Note");
            note.Text = text;
            return note;
        }
    }

    public class TextNoteType : ElementType { internal TextNoteType() { } }

    public class DimensionType : ElementType { internal DimensionType() { } }

    public class Dimension : Element { internal Dimension() { } }

    public class RoofType : ElementType { internal RoofType() { } }

    public class FloorType : ElementType { internal FloorType() { } }

    public class CeilingType : ElementType { internal CeilingType() { } }

    public class MullionType : ElementType { internal MullionType() { } }

    public class SlabEdgeType : ElementType { internal SlabEdgeType() { } }

    public class FasciaType : ElementType { internal FasciaType() { } }

    public class GutterType : ElementType { internal GutterType() { } }

    public class MEPSystemType : ElementType { internal MEPSystemType() { } }

    public class WallSweep : Element { internal WallSweep() { } }

    public enum WallKind
    {
        Unknown = -1,
        Basic,
        Curtain,
        Stacked
    }

    public class WallType : ElementType
    {
        internal WallType()
        {
        }

        public WallKind Kind => Get<WallKind>(nameof(Kind));
    }

    public class GroupType : ElementType
    {
        internal GroupType()
        {
        }

        /// <summary>
        /// The detail group types attached to this model group type (their AttachedTo ref).
        /// </summary>
        public ICollection<ElementId> GetAvailableAttachedDetailGroupTypeIds() => Document.Elements.OfType<GroupType>().Where(g => g.GetRef("AttachedTo") == Id).Select(g => g.Id).ToList();
    }

    /// <summary>
    /// A line element: from its Start to its End point.
    /// </summary>
    public class CurveElement : Element
    {
        internal CurveElement()
        {
        }

        public Curve GeometryCurve
        {
            get
            {
                var line = Line.CreateBound(Get<XYZ>("Start") ?? XYZ.Zero, Get<XYZ>("End") ?? XYZ.BasisX);
                line.Visibility = Get<Visibility>("Visibility");
                return line;
            }
        }
    }

    public class DetailCurve : CurveElement { internal DetailCurve() { } }

    public class DetailLine : DetailCurve { internal DetailLine() { } }

    public class ParameterElement : Element
    {
        internal ParameterElement()
        {
        }

        public InternalDefinition GetDefinition() => new InternalDefinition(Name) { Visible = Get<int?>("Visible") != 0 };
    }

    public class SharedParameterElement : ParameterElement
    {
        internal SharedParameterElement()
        {
        }

        public Guid GuidValue => Guid.Parse(Get<string>("Guid"));
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class DuctType : ElementType { internal DuctType() { } }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public class PipeType : ElementType { internal PipeType() { } }
}

namespace Autodesk.Revit.DB.Architecture
{
    public class StairsType : ElementType { internal StairsType() { } }

    public class RailingType : ElementType { internal RailingType() { } }
}

namespace Autodesk.Revit.DB.Structure
{
    /// <summary>
    /// Only NonStructural is defined; Revit's enum also has Beam, Brace, Column and Footing.
    /// </summary>
    public enum StructuralType
    {
        NonStructural
    }
}
