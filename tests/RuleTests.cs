using System;
using Grand_Class_Melee;
using Microsoft.Xna.Framework.Input;
using Xunit;

/// <summary>
/// The rules the screens rest on: default key bindings and the scoring weights of each mode.
/// </summary>
[Collection("Game")]
public class RuleTests
{
    [Fact]
    public void KeyboardDefaultsBindEveryActionTheScreensRead()
    {
        Input input = new Input();
        input.Initialize(ControllerType.Keyboard);
        Assert.Equal(new[] { Keys.X, Keys.Enter, Keys.Space }, input.ActionMaps[(int)InputAction.Ok].keyboardKeys);
        Assert.Equal(new[] { Keys.Escape }, input.ActionMaps[(int)InputAction.Cancel].keyboardKeys);
        Assert.Equal(new[] { Keys.Z, Keys.Back }, input.ActionMaps[(int)InputAction.ExitGame].keyboardKeys);
        Assert.Equal(new[] { Keys.X }, input.ActionMaps[(int)InputAction.Slash].keyboardKeys);
        Assert.Equal(new[] { Keys.Z }, input.ActionMaps[(int)InputAction.Thrust].keyboardKeys);
        Assert.Equal(new[] { Keys.S }, input.ActionMaps[(int)InputAction.Primary].keyboardKeys);
        Assert.Equal(new[] { Keys.A }, input.ActionMaps[(int)InputAction.Secondary].keyboardKeys);
        Assert.Empty(input.ActionMaps[(int)InputAction.Right_DR].keyboardKeys);

        Input.GetActionName(InputAction.Right_DR);
        Assert.Throws<ArgumentException>(() => Input.GetActionName(InputAction.Count));
    }

    [Fact]
    public void RankedModesScoreWithTheFixedRowAndLocalBattleWithTheChosenPreset()
    {
        ScoringPreset preset = CustomScoringMenuScreen.currentPreset;
        BattleMode mode = Scoring.battleMode;
        try
        {
            Scoring.ScoreWeights(ScoringType.Survived);
            CustomScoringMenuScreen.currentPreset = ScoringPreset.Custom;
            int[,] rows = CustomScoringMenuScreen.presetScores;
            foreach (BattleMode ranked in new[] { BattleMode.RankedFFA, BattleMode.RankedTeam })
            {
                Scoring.battleMode = ranked;
                Assert.Equal(rows[5, (int)ScoringType.PerKill] - 10, Scoring.ScoreWeights(ScoringType.PerKill));
            }
            Scoring.battleMode = BattleMode.Battle;
            Assert.Equal(rows[(int)ScoringPreset.Custom, (int)ScoringType.PerKill] - 10, Scoring.ScoreWeights(ScoringType.PerKill));
        }
        finally
        {
            CustomScoringMenuScreen.currentPreset = preset;
            Scoring.battleMode = mode;
        }
    }
}
