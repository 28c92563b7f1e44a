/// <summary>
/// Computer setup states in the global namespace, with None at 0.
/// </summary>
public enum ComputerSelectionState
{
    None,
    DifficultySelect,
    TeamSelect,
    StartJobSelect
}
