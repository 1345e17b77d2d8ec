namespace TELBEZO.Hive.Cms.Shared.Revit.Enums
{
    /// <summary>
    /// What a Revit family is hosted by; the values are those of the add-in's FamilyHostTypes.
    /// </summary>
    public enum RevitFamilyHostType
    {
        Unknown = -1,
        NonHosted = 0,
        WallBased = 1,
        FloorBased = 2,
        CeilingBased = 3,
        RoofBased = 4,
        FaceBased = 5,
        WorkPlaneBased = 6
    }
}
