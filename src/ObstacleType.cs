namespace Grand_Class_Melee
{
    /// <summary>
    /// The term identifier used to delineate blocking map elements, natural or otherwise, to control 
    /// how things like patches, logs, and trees look (and even collide).
    /// </summary>
    public enum ObstacleType
    {
        None,
        Flower,
        Flavour,
        Patch,
        Rock,
        /// <summary>
        /// Log and Tree have fixed values, so 5 and 8 are not used; Stump is 7, Misc 10 and
        /// Superstructure 11.
        /// </summary>
        Log = 6,
        Stump,
        Tree = 9,
        Misc,
        Superstructure
    }
}
