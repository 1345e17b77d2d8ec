namespace TELBEZO.Hive.Cms.Shared.Revit.Enums
{
    /// <summary>
    /// Categories that HIVE CMS lists beside Revit's own: groupings of element types that Revit has no category for.
    /// The in-wall and face-based mass categories are Revit's own (Walls, Mass); the others are numbered apart from
    /// Revit's category ids, which are negative.
    /// </summary>
    public enum SupplementalRevitCategoryEnum
    {
        RevitInWallCategory = -2000011,
        RevitFaceBasedMassCategory = -2003400,
        RevitBasicInWallCategory = 1,
        RevitFilledRegions,
        RevitViewTemplates,
        RevitSchedules,
        RevitDimensionTypes,
        RevitTextNoteTypes,
        RevitDraftingPatterns,
        RevitModelPatterns,
        DimensionTypes,
        FilledRegionTypes,
        TextNoteTypes,
        ViewTemplates,
        FillPatternTypes,
        DraftingFillPatterTypes,
        WallBasicTypes,
        WallStackedTypes,
        WallCurtainTypes
    }
}
