namespace Grand_Class_Melee
{
    /// <summary>
    /// The alignment of a text-based graphic.
    /// </summary>
    public enum Justified
    {
        /// <summary>
        /// Lower-case names match any data that parses these values by name.
        /// </summary>
        left,
        center,
        right
    }
}
