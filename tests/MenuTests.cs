using System.Linq;
using Grand_Class_Melee;
using Microsoft.Xna.Framework.Input;
using Xunit;

/// <summary>
/// The menus, driven by keys as a player drives them.
/// </summary>
[Collection("Game")]
public class MenuTests
{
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
        game.Frames(400);
        Assert.NotNull(game.Screen<MainMenuScreen>());
    }

    [Fact]
    public void MainMenuOpensOptions()
    {
        game.Show(new BackgroundScreen(), new MainMenuScreen());
        game.Press(Keys.Down);
        game.Press(Keys.Enter);
        game.Frames(60);
        Assert.NotNull(game.Screen<OptionsMenuScreen>());
    }

    [Fact]
    public void AudioVideoSettingsAreSavedOnLeaving()
    {
        int volume = SoundManager.MasterVolume;
        try
        {
            game.Show(new AudioVideoOptionsScreen());
            game.Press(Keys.Left);
            Assert.Equal(volume - 1, SoundManager.MasterVolume);
            game.Press(Keys.Escape);
            Assert.Equal(volume - 1, Cloudsaving.Load().MasterVolume);
        }
        finally
        {
            SoundManager.MasterVolume = volume;
            Cloudsaving.Save();
        }
    }

    [Fact]
    public void GameplayOptionTurnsDynamicZoomOff()
    {
        game.Show(new GameplayOptionsScreen());
        Assert.True(ScreenManager.DynamicZoom);
        game.Press(Keys.Down);
        game.Press(Keys.Down);
        game.Press(Keys.Down);
        game.Press(Keys.Right);
        Assert.False(ScreenManager.DynamicZoom);
        game.Press(Keys.Right);
        Assert.True(ScreenManager.DynamicZoom);
    }

    [Fact]
    public void ClassTreeShowsTheDefaultJobsRoundByRound()
    {
        game.Show(new ClassTreeScreen("Default"));
        Assert.Equal(new[] { "Squire", "Apprentice" }, JobManager.GetAllJobsFromRound(0).Select(j => j.Name));
        Assert.Equal(new[] { "Soldier", "Magus" }, JobManager.GetAllJobsFromRound(1).Select(j => j.Name));
        Assert.Equal(new[] { "Soldier" }, JobManager.GetNextJobs("Squire").Select(j => j.Name));
    }

    [Fact]
    public void ScoringPresetChangesTheLocalBattleWeights()
    {
        ScoringPreset preset = CustomScoringMenuScreen.currentPreset;
        try
        {
            game.Show(new CustomScoringMenuScreen());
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
    public void TerrainOptionChangesTheRiverCount()
    {
        game.Show(new TerrainMenuScreen());
        ObjectCount rivers = Terrain.RiverCount;
        game.Press(Keys.Down);
        game.Press(Keys.Down);
        game.Press(Keys.Right);
        Assert.Equal(rivers + 1, Terrain.RiverCount);
        game.Press(Keys.Left);
        Assert.Equal(rivers, Terrain.RiverCount);
    }

    [Fact]
    public void CreditsAreLeftWithExitGame()
    {
        game.Show(new CreditsScreen());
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
        game.Press(Keys.Back);
        game.Frames(60);
        Assert.Null(game.Screen<TutorialScreen>());
    }
}
