namespace Grand_Class_Melee
{
    /// <summary>
    /// The three types of damages any given attack dishes out.
    /// </summary>
    public enum DamageType
    {
        Magic,
        Physical,
        Thrust,
        Arrow,
        /// <summary>
        /// None marks an attack with no damage type.
        /// </summary>
        None
    }
}
