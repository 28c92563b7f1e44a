namespace Grand_Class_Melee
{
    /// <summary>
    /// The base attributes determined by a Player's JobType.
    /// </summary>
    public enum Stat
    {
        /// <summary>
        /// None marks no stat.
        /// </summary>
        Stamina,
        Speed,
        Attack,
        Health,
        None
    }
}
