namespace Grand_Class_Melee
{
    /// <summary>
    /// The multiplier factor of a given status or stat as a result of using an Ability.
    /// </summary>
    public enum Speed
    {
        /// <summary>
        /// Values are percentages: 80 is 0.8 times normal. None and Average are both 100, so they
        /// are equal.
        /// </summary>
        VerySlow = 80,
        Slow = 90,
        Average = 100,
        Fast = 110,
        VeryFast = 120,
        None = 100
    }
}
