using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Grand_Class_Melee;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

/// <summary>
/// The rules the screens rest on: default key bindings, the scoring weights of each mode, the
/// timers, paths and terrain the CPUs and rounds use, and the text, bars and sprites drawn.
/// </summary>
[Collection("Game")]
public class RuleTests
{
    readonly TestGame game;

    public RuleTests(GameFixture fixture)
    {
        game = fixture.Game;
    }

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

        // Right_DR has a name even with no key; Count is not an action, so asking for its name
        // throws.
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
            // In the ranked modes a preset of Custom is ignored in favour of row 5.
            int[,] rows = CustomScoringMenuScreen.presetScores;
            foreach (BattleMode ranked in new[] { BattleMode.RankedFFA, BattleMode.RankedTeam })
            {
                Scoring.battleMode = ranked;
                // Every weight is the table value minus 10.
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

    [Fact]
    public void TimerWaitsItsWholeTimeAgainAfterEachHit()
    {
        Timer timer = new Timer(100);
        timer.Update(50);
        Assert.True(timer.HasHitTimer);
        // After a hit the count starts again, so 60 stays under 100.
        timer.Update(60);
        Assert.False(timer.HasHitTimer);
        // Taking 30 back makes 60 - 30 + 60 + 10 reach 100 only with the last update.
        timer.OffsetTime(30);
        timer.Update(60);
        Assert.False(timer.HasHitTimer);
        timer.Update(10);
        Assert.True(timer.HasHitTimer);
    }

    [Fact]
    public void PathsTakeTheShortestWayAndReachTheLastRowAndColumn()
    {
        CPUPlayer.Grid grid = new CPUPlayer.Grid(2, 4, 1);
        // A zero weight at [0,1] blocks the straight three-point way, so the path detours to five
        // points.
        grid.Weight[0, 1] = 0;
        Assert.Equal(5, grid.Pathfind(new Point(0, 2), new Point(0, 0)).Count);

        List<Point> corner = new CPUPlayer.Grid(5, 5, 1).Pathfind(new Point(0, 0), new Point(4, 4));
        // The path has to end on the goal even in the grid's last row and column.
        Assert.Equal(new Point(4, 4), corner.Last());
    }

    [Fact]
    public void RiversAreDrawnWhateverEdgeTheyStartFrom()
    {
        Terrain.CurrentBiome = (int)Biome.Wood;
        ObjectCount rivers = Terrain.RiverCount, lakes = Terrain.LakeCount;
        // Few rivers and no lakes, so any water found is a river.
        Terrain.RiverCount = ObjectCount.Few;
        Terrain.LakeCount = ObjectCount.None;
        try
        {
            Terrain terrain = new Terrain();
            terrain.LoadContent(null);
            // Twenty generations, so rivers starting from different edges are likely to be
            // covered.
            for (int i = 0; i < 20; i++)
            {
                terrain.Generate((int)Biome.Wood);
                bool water = false;
                for (int x = 0; x < terrain.MapSize.X * 2 && !water; x++)
                    for (int y = 0; y < terrain.MapSize.Y * 2 && !water; y++)
                        water = terrain.isWater(new Vector3(terrain.terrainOffset + new Vector2(x * Terrain.TileSize.X + 1, y * Terrain.TileSize.Y + 1), 0));
                Assert.True(water);
            }
        }
        finally
        {
            Terrain.CurrentBiome = (int)Biome.Wood;
            Terrain.RiverCount = rivers;
            Terrain.LakeCount = lakes;
        }
    }

    [Fact]
    public void LongTextBreaksIntoEveryLineItNeeds()
    {
        // Width 10 with three lines: each pair of words, 9 characters, fits a line, and the last
        // word needs the third.
        Assert.Equal("aaaa bbbb\ncccc dddd\neeee", Fonts.BreakTextIntoLines("aaaa bbbb cccc dddd eeee", 10, 3));
    }

    /// <summary>
    /// A physical ability interrupted after its first cell plays all its cells when it is used
    /// again.
    /// </summary>
    [Fact]
    public void AbilityAnimationStartsAgainFromItsFirstCell()
    {
        PlayerSprite sprite = new PlayerSprite(ScreenManager.blankTexture, null, null);
        sprite.physicalAbilityList = new List<Point> { new Point(0, 2), new Point(1, 2), new Point(2, 2) };
        sprite.PlayerState = PlayerState.PhysicalAbility;
        // One update plays the first cell before Struck interrupts.
        sprite.UpdateAnimation(100);
        sprite.PlayerState = PlayerState.Struck;
        sprite.PlayerState = PlayerState.PhysicalAbility;
        int ticks = 0;
        while (!sprite.Done && ticks < 10)
        {
            sprite.UpdateAnimation(100);
            ticks++;
        }
        // All three cells play again, not just the two left.
        Assert.Equal(3, ticks);
    }

    /// <summary>
    /// A new bar draws nothing until health changes.
    /// </summary>
    [Fact]
    public void HealthBarStaysHiddenUntilHealthChanges()
    {
        PlayerHealthbar bar = new PlayerHealthbar();
        bar.Update(16);
        RenderTarget2D target = new RenderTarget2D(game.GraphicsDevice, 64, 64);
        SpriteBatch batch = new SpriteBatch(game.GraphicsDevice);
        game.GraphicsDevice.SetRenderTarget(target);
        game.GraphicsDevice.Clear(Color.Transparent);
        batch.Begin();
        bar.Draw(new GameTime(), batch, new Vector3(32, 40, 0), new Rectangle(0, 0, Window.Width, Window.Height));
        batch.End();
        game.GraphicsDevice.SetRenderTarget(null);
        Color[] pixels = new Color[64 * 64];
        target.GetData(pixels);
        // Every pixel has to stay fully transparent.
        Assert.All(pixels, pixel => Assert.Equal(0, pixel.A));
    }

    /// <summary>
    /// Going back to the track still playing while a change fades it out keeps that track.
    /// </summary>
    [Fact]
    public void MusicGoesBackToTheTrackStillPlaying()
    {
        // The private static field holding the track the manager counts as playing.
        FieldInfo current = typeof(SoundManager).GetField("currentSong", BindingFlags.NonPublic | BindingFlags.Static);
        game.Show();
        SoundManager.ChangeSong(GameMusic.MainTheme);
        game.Frames(60);
        GameMusic playing = (GameMusic)current.GetValue(null);
        SoundManager.ChangeSong(playing == GameMusic.MainTheme ? GameMusic.Wood : GameMusic.MainTheme);
        // Two frames leave the change mid-fade when the first track is asked for again.
        game.Frames(2);
        SoundManager.ChangeSong(playing);
        game.Frames(60);
        Assert.Equal(playing, (GameMusic)current.GetValue(null));
    }
}
