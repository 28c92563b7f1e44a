/// <summary>
/// Three battle modes in the global namespace, with Battle at 0.
/// </summary>
public enum BattleMode
{
    Battle,
    RankedTeam,
    RankedFFA,
}
