namespace Grand_Class_Melee
{
    /// <summary>
    /// The collection of available base types for the Level's board.
    /// </summary>
    public enum TileType
    {
        /// <summary>
        /// count is the number of tile types.
        /// </summary>
        Plain,
        Water,
        Path,
        TallGrass,
        count
    }
}
