namespace Grand_Class_Melee
{
    /// <summary>
    /// The data types that are per-round and per-game recorded for end-of-game statistical
    /// analysis.
    /// </summary>
    public enum ScoringMetric
    {
        survived,
        kills,
        deaths,
        damage_done,

        /// <summary>
        /// Count is 4, which MenuObject_background.Place uses to pick the Flash4 animation.
        /// </summary>
        Count
    }
}
