namespace Grand_Class_Melee
{
    /// <summary>
    /// The full list of tool Player Graphics types and their corresponding list of
    /// animations (swinging a sword vs. throwing a spear, etc).
    /// </summary>
    public enum WeaponType
    {
        /// <summary>
        /// Each value selects a set of player animations.
        /// </summary>
        Sword,
        Spear,
        Staff,

    }
}
