/*
 * Numbers each selection step from join_game at 0. The computer_ states parallel round_scoring,
 * end_game_scoring and end_game_stats, and Null at 15 is followed by cpu_playing at 16.
 */
namespace Grand_Class_Melee
{
    /// <summary>
    /// The player's actions while in the SelectPlayersScreen.
    /// </summary>
    public enum SelectionState
    {
        join_game,
        gamepad_confirm,
        input_confirm,
        input_select,
        round_scoring,
        job_select,
        ability_select,
        team_select,
        end_game_scoring,
        end_game_stats,
        waiting,
        computer_round_scoring,
        computer_end_game_scoring,
        computer_end_game_stats,
        not_playing,
        Null,
        cpu_playing
    }
}
