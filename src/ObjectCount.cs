namespace Grand_Class_Melee
{
    /// <summary>
    /// The relative density of a given level.
    /// </summary>
    public enum ObjectCount
    {
        /// <summary>
        /// Ordered from empty to densest.
        /// </summary>
        None,
        Few,
        Some,
        Several,
        Plenty,
        Lots,
        Tons,
    }
}
