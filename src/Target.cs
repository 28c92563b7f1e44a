namespace Grand_Class_Melee
{
    /// <summary>
    /// The diculty of a given Ability's cast position setting.
    /// </summary>
    public enum Target
    {
        /// <summary>
        /// None is last and means no target setting.
        /// </summary>
        Self,
        Friendly,
        Enemy,
        All,
        None
    }
}
