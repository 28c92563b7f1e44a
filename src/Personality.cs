namespace Grand_Class_Melee
{
    /// <summary>
    /// The behavior descriptor of a Computer.
    /// </summary>
    public enum Personality
    {
        Melee,
        Speed,
        Magic,
        /// <summary>
        /// None comes last, so the first three are the real personalities.
        /// </summary>
        None,
    }
}
