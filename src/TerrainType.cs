namespace Grand_Class_Melee
{
    /// <summary>
    /// The general ground-level shape and Terrain Texture of a Tile.
    /// </summary>
    public enum TerrainType
    {
        canopy,
        grass,
        grassmove,
        leaf,
        obstacles,
        water,
        watermove,
        twoground,

        grassmove_wildsnare,
        wildsnare_watermove,

        /// <summary>
        /// Count is the number of terrain types.
        /// </summary>
        Count
    }
}
