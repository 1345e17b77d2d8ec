namespace TELBEZO.Revit.FamilyUtils
{
    /// <summary>
    /// What a family is placed on; 0 to 5 are the values of the family's Host parameter.
    /// </summary>
    public enum FamilyHostTypes
    {
        /// <summary>
        /// The host cannot be told: not a family document, or a Host value outside the known ones.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Placed on no host and not on a work plane.
        /// </summary>
        NonHosted = 0,

        /// <summary>
        /// Hosted by a wall.
        /// </summary>
        WallBased = 1,

        /// <summary>
        /// Hosted by a floor.
        /// </summary>
        FloorBased = 2,

        /// <summary>
        /// Hosted by a ceiling.
        /// </summary>
        CeilingBased = 3,

        /// <summary>
        /// Hosted by a roof.
        /// </summary>
        RoofBased = 4,

        /// <summary>
        /// Hosted by a face.
        /// </summary>
        FaceBased = 5,

        /// <summary>
        /// Not hosted, placed on a work plane.
        /// </summary>
        WorkPlaneBased = 6
    }
}
