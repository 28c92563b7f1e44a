namespace Grand_Class_Melee
{
    /// <summary>
    /// The different effect flashes besides the default Spark that can play as an
    /// Ability is casting.
    /// </summary>
    public enum CastFlashType
    {
        BlubblerFortitude,
        BlubblerSpeed,
        BlubblerStrength,
        Globewink,
        Immunity,
        Litcolumn,
        PoofPlain,
        PoofSpeed,
        ShimmershellDuration,
        ShimmershellHit,
        Spikeshell,
        Waterfall,
        Waterwink,
        /// <summary>
        /// Count is the number of real flash types; None sits after it so loops up to Count never
        /// reach it.
        /// </summary>
        Count,
        None
    }
}
