namespace Grand_Class_Melee
{
    /// <summary>
    /// The behavior strength of a Computer player.
    /// </summary>
    public enum Difficulty
    {
        /// <summary>
        /// Off is 0 and the levels rise in order, so comparisons between values follow strength.
        /// </summary>
        Off,
        Easy,
        Medium,
        Hard,
        Crazy
    }
}
