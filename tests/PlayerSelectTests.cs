using System.Linq;
using Grand_Class_Melee;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Steamworks;
using Xunit;

/// <summary>
/// Player select, from a keyboard player joining to the round that starts.
/// </summary>
[Collection("Game")]
public class PlayerSelectTests
{
    readonly TestGame game;

    public PlayerSelectTests(GameFixture fixture)
    {
        game = fixture.Game;
    }

    /// <summary>
    /// A key, then the time a selector takes to change state and run its prompt (1.9 s).
    /// </summary>
    void Step(Keys key)
    {
        game.Press(key);
        // 125 frames per step; shorter waits can land a key while a selector is still changing
        // state.
        game.Frames(125);
    }

    void JoinAndBeReady()
    {
        // Clears the players that earlier tests in the shared game left behind.
        ScreenManager.ResetGame();
        game.Show(new PlayerSelectScreen(BattleMode.Battle));
        // The first Enter joins the keyboard player.
        Step(Keys.Enter);
        Step(Keys.Enter);
        // Right moves the job off the first one, Squire, to Apprentice.
        Step(Keys.Right);
        Step(Keys.Enter);
        Step(Keys.Enter);
    }

    [Fact]
    public void KeyboardPlayerJoinsPicksAJobAndMeetsCpusInTheArena()
    {
        JoinAndBeReady();
        Step(Keys.Enter);
        Assert.NotNull(game.Screen<ComputerSelectScreen>());
        Step(Keys.Enter);
        game.Frames(60);

        Assert.NotNull(game.Screen<GameplayScreen>());
        Player player = PlayerManager.Player(PlayerIndex.One);
        Assert.True(player.IsHuman);
        Assert.Equal("Apprentice", player.Job.Name);
        // The three slots no human took are filled with CPUs.
        Assert.Equal(3, PlayerManager.EveryCPU.Count);
    }

    [Fact]
    public void F1StartsAMatchOfCpusOnly()
    {
        ScreenManager.ResetGame();
        game.Show(new PlayerSelectScreen(BattleMode.Battle));
        // F1 skips joining and goes straight to CPU select with no human.
        Step(Keys.F1);
        Assert.NotNull(game.Screen<ComputerSelectScreen>());
        Step(Keys.Enter);
        game.Frames(60);

        Assert.NotNull(game.Screen<GameplayScreen>());
        Assert.Equal(0, PlayerManager.HumanCount);
        // At least two CPUs, so the match has someone to fight.
        Assert.True(PlayerManager.EveryCPU.Count >= 2);
    }

    [Fact]
    public void CancelOnACpusDifficultyStepsBackBeforeLeavingAiSelect()
    {
        ScreenManager.ResetGame();
        game.Show(new PlayerSelectScreen(BattleMode.Battle));
        Step(Keys.F1);
        Step(Keys.Up);
        Step(Keys.Enter);
        // The first Escape only closes the CPU's difficulty choice.
        Step(Keys.Escape);
        Assert.NotNull(game.Screen<ComputerSelectScreen>());
        Step(Keys.Escape);
        Assert.Null(game.Screen<ComputerSelectScreen>());
    }

    /// <summary>
    /// One keyboard player against three Hard CPUs who survives every round, as player select
    /// finds the game after each of the eight.
    /// </summary>
    [Fact]
    public void WinningEveryRoundAgainstThreeHardCpusUnlocksTheChosenOne()
    {
        ScreenManager.ResetGame();
        Job squire;
        JobManager.GetJob("Squire", out squire);
        // Player one takes slot 0 and each CPU its own slot, so every player is on a different
        // team.
        PlayerManager.AddPlayer(new Player(PlayerIndex.One, ControllerType.Keyboard, 1), 0);
        for (int i = 1; i < 4; i++)
            PlayerManager.AddPlayer(new CPUPlayer((PlayerIndex)i, i, Difficulty.Hard), i);
        foreach (Player player in PlayerManager.EveryPlayer)
            player.StartRound(squire, null);
        // Player select scores the round before it, so it is shown once per round for all eight.
        for (ScreenManager.Round = 1; ScreenManager.Round <= 8; ScreenManager.Round++)
            game.Show(new PlayerSelectScreen(BattleMode.Battle));
        ScreenManager.ResetGame();

        bool achieved;
        SteamUserStats.GetAchievement(Achievement.THE_CHOSEN_ONE.ToString(), out achieved);
        Assert.True(achieved);
    }

    [Fact]
    public void RebindingSetsThePlayKeysAndKeepsOkAndCancel()
    {
        ScreenManager.ResetGame();
        // Starts from default bindings whatever an earlier test rebound.
        InputManager.Inputs[0].ResetActionMaps();
        game.Show(new PlayerSelectScreen(BattleMode.Battle));
        Step(Keys.Enter);
        Step(Keys.Down);
        Step(Keys.Enter);
        Keys[] keys = { Keys.W, Keys.S, Keys.A, Keys.D, Keys.T, Keys.G, Keys.F, Keys.H, Keys.Q, Keys.E, Keys.R, Keys.Y };
        foreach (Keys key in keys)
        {
            // Each key is held for 40 frames and then let go for 5, so every key counts as one
            // press.
            game.Hold(key, 40);
            game.Frames(5);
        }
        game.Frames(30);

        Input input = InputManager.Inputs[0];
        for (int i = 0; i < keys.Length; i++)
            Assert.Equal(new[] { keys[i] }, input.ActionMaps[i].keyboardKeys);
        // Ok and Cancel keep Enter and Escape, so the menus can still be worked after rebinding.
        Assert.Contains(Keys.Enter, input.ActionMaps[(int)InputAction.Ok].keyboardKeys);
        Assert.Contains(Keys.Escape, input.ActionMaps[(int)InputAction.Cancel].keyboardKeys);

        // Enter still means Ok, so these steps carry on to CPU select.
        Step(Keys.Enter);
        Step(Keys.Enter);
        Step(Keys.Enter);
        Step(Keys.Enter);
        Assert.NotNull(game.Screen<ComputerSelectScreen>());
        // Restores the default bindings for later tests.
        InputManager.Inputs[0].ResetActionMaps();
    }

    [Fact]
    public void NewPlayerJoinsInALaterRound()
    {
        // A short round so the match ends quickly; finally puts back the 120000 the other tests
        // expect.
        Options.RoundLength = 1000;
        try
        {
            ScreenManager.ResetGame();
            game.Show(new PlayerSelectScreen(BattleMode.Battle));
            Step(Keys.F1);
            Step(Keys.Up);
            Step(Keys.Enter);
            Step(Keys.Left);
            Step(Keys.Enter);
            Step(Keys.Down);
            Step(Keys.Enter);
            // Slot 0 is still empty in the first round.
            Assert.Equal(0, PlayerManager.IsPlaying[0]);
            game.Await<RoundOverScreen>();
            Assert.NotNull(game.Await<PlayerSelectScreen>());
            // The round count still reads 1 at the player select that follows the first round.
            Assert.Equal(1, ScreenManager.Round);

            Step(Keys.Enter);
            Step(Keys.Enter);
            Step(Keys.Enter);
            Step(Keys.Enter);
            Step(Keys.Enter);
            game.Frames(60);
            Assert.NotNull(game.Screen<GameplayScreen>());
            Assert.True(PlayerManager.IsHuman(0));
            // Squire is the job a new player is given when none is changed.
            Assert.Equal("Squire", PlayerManager.Player(PlayerIndex.One).Job.Name);
        }
        finally
        {
            Options.RoundLength = 120000;
        }
    }

    [Fact]
    public void ResultsFollowRoundEightAndLeadBackToTheMenu()
    {
        Options.RoundLength = 1000;
        // Starting at round 7 makes the first round played the last of eight.
        ScreenManager.StartRound = 7;
        try
        {
            JoinAndBeReady();
            Step(Keys.Enter);
            Step(Keys.Enter);
            game.Await<RoundOverScreen>();
            Assert.NotNull(game.Await<PlayerSelectScreen>());
            Assert.True(ScreenManager.Is_Last_Round);
            Step(Keys.Enter);
            Step(Keys.Enter);
            // The CPUs' result panels take turns; the start waits until none is changing.
            for (int i = 0; i < 5 && game.Screen<MessageBoxScreen>() == null; i++)
                Step(Keys.Enter);
            // Left chooses the message box's other option, which returns to the main menu.
            Step(Keys.Left);
            Step(Keys.Enter);
            game.Frames(300);
            Assert.NotNull(game.Screen<MainMenuScreen>());
        }
        finally
        {
            Options.RoundLength = 120000;
            // 0 is the start round the other tests expect.
            ScreenManager.StartRound = 0;
        }
    }
}
