namespace Grand_Class_Melee
{
    /// <summary>
    /// The constraints and conditions that determine how Achievements are met and the 
    /// winner of the round.
    /// </summary>
    public enum ScoringType
    {
        Survived,
        PerKill,
        PerDeath,
        TopDamage,
        TopDamageEndGame,
        TopKillsEndGame,

        /// <summary>
        /// Only values below Count are scoring rules; Round, Total and endgame come after it.
        /// </summary>
        Count,

        Round,
        Total,
        
        endgame
    }
}
