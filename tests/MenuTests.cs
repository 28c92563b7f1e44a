using System.Linq;
using Grand_Class_Melee;
using Microsoft.Xna.Framework.Input;
using Xunit;

/// <summary>
/// Gameplay options with their Back button in view.
/// </summary>
class GameplayOptionsInView : GameplayOptionsScreen
{
    /// <summary>
    /// The last button among the menu objects is taken to be Back, so Back has to stay the last
    /// button the screen adds.
    /// </summary>
    public MenuObject_button Back { get { return menuObjects.OfType<MenuObject_button>().Last(); } }
}

/// <summary>
/// The menus, driven by keys as a player drives them.
/// </summary>
[Collection("Game")]
public class MenuTests
{
    /// <summary>
    /// The "Game" collection shares one game across these classes, so any static setting a test
    /// changes is restored before it ends.
    /// </summary>
    readonly TestGame game;

    public MenuTests(GameFixture fixture)
    {
        game = fixture.Game;
    }

    [Fact]
    public void LogoLeadsToTheMainMenu()
    {
        game.Show(new LogoScreen());
        Assert.Null(game.Screen<MainMenuScreen>());
        // The logo has to hand over to the main menu within 400 frames.
        game.Frames(400);
        Assert.NotNull(game.Screen<MainMenuScreen>());
    }

    [Fact]
    public void MainMenuOpensOptions()
    {
        game.Show(new BackgroundScreen(), new MainMenuScreen());
        // Options is the second main-menu entry, one Down from the first.
        game.Press(Keys.Down);
        game.Press(Keys.Enter);
        game.Frames(60);
        Assert.NotNull(game.Screen<OptionsMenuScreen>());
    }

    [Fact]
    public void AudioVideoSettingsAreSavedOnLeaving()
    {
        // Kept so the volume, and the saved copy of it, can be put back whatever the asserts do.
        int volume = SoundManager.MasterVolume;
        try
        {
            game.Show(new AudioVideoOptionsScreen());
            game.Press(Keys.Left);
            Assert.Equal(volume - 1, SoundManager.MasterVolume);
            // Leaving the screen is what writes the settings, so the loaded value shows the saved
            // one.
            game.Press(Keys.Escape);
            Assert.Equal(volume - 1, Cloudsaving.Load().MasterVolume);
        }
        finally
        {
            SoundManager.MasterVolume = volume;
            // Saved again so the stored settings match the restored volume for later tests.
            Cloudsaving.Save();
        }
    }

    [Fact]
    public void GameplayOptionsOpenOnOneRowAndTurnDynamicZoomOff()
    {
        GameplayOptionsInView options = new GameplayOptionsInView();
        game.Show(options);
        Assert.Equal(0.9f, options.Back.Button.SetScale);
        Assert.True(ScreenManager.DynamicZoom);
        // Three Downs reach the dynamic zoom row from the first row.
        game.Press(Keys.Down);
        game.Press(Keys.Down);
        game.Press(Keys.Down);
        game.Press(Keys.Right);
        Assert.False(ScreenManager.DynamicZoom);
        // The second Right turns zoom back on, leaving the shared setting as it was found.
        game.Press(Keys.Right);
        Assert.True(ScreenManager.DynamicZoom);

        game.Press(Keys.Down);
        game.Press(Keys.Down);
        game.Press(Keys.Down);
        game.Press(Keys.Right);
        Assert.True(ScreenManager.DrawHitboxes);
        // Hitboxes start off, so the second Right leaves them off again.
        game.Press(Keys.Right);
        Assert.False(ScreenManager.DrawHitboxes);
    }

    /// <summary>
    /// Online Battle's Join Random Game: with no lobby it makes one, which the next request finds.
    /// </summary>
    [Fact]
    public void HostGameFindsTheLobbyItMade()
    {
        // Showing the screen makes the lobby when none exists; a fresh screen's list then has to
        // find it.
        game.Show(new HostGameScreen());
        Assert.NotEmpty(new HostGameScreen().GetLobbyList);
    }

    [Fact]
    public void ClassTreeShowsTheNamedTreeRoundByRoundEvenWhenItIsOff()
    {
        // The tree is turned off to show the screen still opens a tree named to it; finally turns
        // it back on for the other tests.
        JobManager.SetTreeActive(false, "Default");
        try
        {
            ClassTreeScreen tree = new ClassTreeScreen("Default");
            game.Show(tree);
            Assert.Equal("Squire", ((MenuObject_classtree)tree.SelectedObject).JobName);
            game.Press(Keys.Up);
            Assert.Equal("Soldier", ((MenuObject_classtree)tree.SelectedObject).JobName);
        }
        finally
        {
            JobManager.SetTreeActive(true, "Default");
        }
    }

    [Fact]
    public void ScoringPresetChangesTheLocalBattleWeights()
    {
        ScoringPreset preset = CustomScoringMenuScreen.currentPreset;
        try
        {
            game.Show(new CustomScoringMenuScreen());
            // Set after the screen opens and before the weight is read: only local Battle uses the
            // chosen preset, as the ranked modes keep a fixed row.
            Scoring.battleMode = BattleMode.Battle;
            int before = Scoring.ScoreWeights(ScoringType.Survived);
            game.Press(Keys.Right);
            Assert.NotEqual(preset, CustomScoringMenuScreen.currentPreset);
            Assert.NotEqual(before, Scoring.ScoreWeights(ScoringType.Survived));
        }
        finally
        {
            CustomScoringMenuScreen.currentPreset = preset;
        }
    }

    [Fact]
    public void TerrainOptionChangesTheRiverCountOfTheBiomeShown()
    {
        // Restored in finally, since the terrain screen picks its biome from the one last played.
        Biome played = Options.CurrentBiome;
        Options.CurrentBiome = Biome.Mire;
        try
        {
            // After a match on Mire the screen opens on Wood, and its rows edit Wood's counts.
            game.Show(new TerrainMenuScreen());
            Assert.Equal((int)Biome.Wood - 1, Terrain.CurrentBiome);
            ObjectCount rivers = Terrain.RiverCount;
            // Two Downs reach the river row.
            game.Press(Keys.Down);
            game.Press(Keys.Down);
            game.Press(Keys.Right);
            Assert.Equal(rivers + 1, Terrain.RiverCount);
            // Left undoes Right, so the river count ends where it began.
            game.Press(Keys.Left);
            Assert.Equal(rivers, Terrain.RiverCount);
        }
        finally
        {
            Options.CurrentBiome = played;
        }
    }

    [Fact]
    public void CreditsAreLeftWithExitGame()
    {
        game.Show(new CreditsScreen());
        // Z is bound to ExitGame on the keyboard, and ExitGame leaves the credits.
        game.Press(Keys.Z);
        game.Frames(60);
        Assert.Null(game.Screen<CreditsScreen>());
    }

    [Fact]
    public void HowToPlayTurnsItsPagesAndIsLeft()
    {
        TutorialScreen tutorial = new TutorialScreen();
        game.Show(tutorial);
        game.Press(Keys.Right);
        Assert.Equal(1, tutorial.CurrentImage);
        // Back is the second ExitGame key.
        game.Press(Keys.Back);
        game.Frames(60);
        Assert.Null(game.Screen<TutorialScreen>());
    }
}
