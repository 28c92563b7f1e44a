namespace Grand_Class_Melee
{
    /// <summary>
    /// The avaiable set of physical attacks for the more complex jobs.
    /// </summary>
    public enum Technique
    {
        /// <summary>
        /// None is 0, meaning no special technique.
        /// </summary>
        None,
        Whirlwind,
        Lunge,
        Leap,
        Jump,
        HallowedBlow,
        GreaterWhirlwind,
    }
}
