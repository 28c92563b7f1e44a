namespace Grand_Class_Melee
{
    /// <summary>
    /// All default configurations of ScoringType settings.
    /// </summary>
    public enum ScoringPreset
    {
        Classic,
        Deathmatch,
        Brawler,
        Performance,
        Justice,
        Tournament,
        Custom,
        Count
    }
}
