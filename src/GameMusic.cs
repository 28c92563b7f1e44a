namespace Grand_Class_Melee
{
    /// <summary>
    /// The various music that can play during a screen or when a running game's terrain
    /// changes.
    /// </summary>
    public enum GameMusic
    {
        /// <summary>
        /// The first four follow the four named biomes of Biome.
        /// </summary>
        Wood,
        Dune,
        Mire,
        Ruin,
        MainTheme,
        BetweenRounds,
        EndTheme,
        Count,
        None
    }
}
