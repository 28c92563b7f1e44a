using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Grand_Class_Melee;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Steamworks;
using Xunit;

/// <summary>
/// What the game keeps on the platform: ranked leaderboards, workshop and custom class trees.
/// </summary>
[Collection("Game")]
public class SteamTests
{
    readonly TestGame game;

    public SteamTests(GameFixture fixture)
    {
        game = fixture.Game;
    }

    void Step(Keys key)
    {
        game.Press(key);
        game.Frames(125);
    }

    /// <summary>
    /// A Team then an FFA Quickbattle in one run, with a 1:00 round length chosen in the options:
    /// each score reaches its own board with the start job, and the chosen length comes back.
    /// </summary>
    [Fact]
    public void RankedGamesSubmitTheirScoresAndGiveBackTheRoundLength()
    {
        game.Show(new GameplayOptionsScreen());
        // Left lowers the round length to 1:00. The finally block presses Right to restore it for
        // the other tests in the "Game" collection.
        game.Press(Keys.Left);
        try
        {
            foreach (BattleMode mode in new[] { BattleMode.RankedTeam, BattleMode.RankedFFA })
            {
                // Clears the first mode's state before the second run.
                ScreenManager.ResetGame();
                MainMenuScreen.battle = mode;
                game.Show(new PlayerSelectScreen(mode));
                Step(Keys.Enter);
                Step(Keys.Enter);
                Step(Keys.Right);
                Step(Keys.Enter);
                Step(Keys.Enter);
                Step(Keys.Enter);
                Assert.NotNull(game.Screen<GameplayScreen>());
                Assert.Equal("Apprentice", PlayerManager.Player(PlayerIndex.One).Job.Name);
                Assert.All(PlayerManager.EveryCPU, cpu => Assert.Equal(Difficulty.Crazy, cpu.Difficulty));
                // The CPUs may leave the player standing until the 1:00 runs out.
                Assert.NotNull(game.Await<RoundOverScreen>(90));
                // The rounds in between play the same way; the last one ends the game.
                ScreenManager.Round = 8;
                Assert.NotNull(game.Await<PlayerSelectScreen>());
                // Read before the dialog so it matches what gets submitted.
                int score = Scoring.GetScoreInt(ScoringType.endgame, 0);

                // At most 8 presses, so a missing dialog fails the asserts rather than looping
                // forever.
                for (int i = 0; i < 8 && game.Screen<MessageBoxScreen>() == null; i++)
                    Step(Keys.Enter);
                Step(Keys.Left);
                Step(Keys.Enter);
                Step(Keys.Left);
                Step(Keys.Enter);
                game.Frames(60);

                List<LeaderboardInfo> rows;
                Assert.True(SteamScript.GetLeaderboard(out rows));
                Assert.Equal(score, rows[0].Score);
                Assert.Equal(Environment.UserName, rows[0].Name);
                Assert.Equal(2, rows[0].StartJob);
                // 1:00 is 60 s × 1000 = 60000 ms.
                Assert.Equal(60000, Options.RoundLength);
            }
        }
        finally
        {
            game.Show(new GameplayOptionsScreen());
            game.Press(Keys.Right);
            MainMenuScreen.battle = BattleMode.Battle;
        }
    }

    /// <summary>
    /// A legacy item (a zip) and a newer one (a folder) load as trees; the folder's job takes the
    /// default next job of the custom job it overrides.
    /// </summary>
    [Fact]
    public void SubscribedWorkshopZipAndFolderLoadAsClassTrees()
    {
        // The header line is reused so these files have the same columns as the default tree.
        string header = File.ReadAllLines("Content/Data/default.gcm")[0];
        string folder = Path.Combine(Path.GetTempPath(), "gcm-workshop-test");
        // A folder left by an earlier run is removed first, because ZipFile.Open in Create mode
        // throws when the zip already exists.
        if (Directory.Exists(folder))
            Directory.Delete(folder, true);
        Directory.CreateDirectory(Path.Combine(folder, "Anvils"));
        string zip = Path.Combine(folder, "Hammers.zip");
        using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
        using (StreamWriter writer = new StreamWriter(archive.CreateEntry("Hammers.gcm").Open()))
            writer.Write(header + "\nSmith\tMilitia\tMelee\t6\tAverage\tStaff\t\t0\tForge\tStrikes hard.\tMelee1\tPassive\n");
        // This Farrier leaves its default-next column empty, while the custom farrier.gcm below
        // sets it to 1. The 1 expected further down can only come from the custom job.
        File.WriteAllText(Path.Combine(folder, "Anvils", "Anvils.gcm"), header + "\nFarrier\tMilitia\tMelee\t6\tAverage\tStaff\t\t\tShoe\tShoes.\tMelee1\tPassive\n");
        File.WriteAllText("Content/Data/Custom/farrier.gcm", header + "\nFarrier\tMilitia\tMelee\t6\tAverage\tStaff\t\t1\tShoe\tShoes.\tMelee1\tPassive\n");
        // Makes SteamScript look in the temp folder; it is cleared in finally so other tests don't
        // see it.
        Environment.SetEnvironmentVariable("GCM_WORKSHOP_FOLDER", folder);
        try
        {
            JobManager.LoadCustomJobs();
            // Custom must be active so the workshop Farrier can find the job it overrides.
            JobManager.SetTreeActive(true, "Custom");
            new SteamScript();
            game.Frames(2);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GCM_WORKSHOP_FOLDER", null);
            File.Delete("Content/Data/Custom/farrier.gcm");
            JobManager.SetTreeActive(false, "Custom");
        }

        // The zip item is unpacked into the Workshop content folder.
        Assert.True(File.Exists("Content/Data/Workshop/Hammers/Hammers.gcm"));
        Job smith, farrier;
        Assert.True(JobManager.GetJob("Smith", out smith));
        Assert.Equal("Forge", smith.Ability.Name);
        Assert.True(JobManager.GetJob("Farrier", "Anvils", out farrier));
        Assert.Equal(1, farrier.DefaultNext);
        // Left inactive so the trees don't leak into other tests.
        JobManager.SetTreeActive(false, "Hammers");
        JobManager.SetTreeActive(false, "Anvils");
    }

    [Fact]
    public void CustomTreeLoadsWithItsOwnCostume()
    {
        File.WriteAllText("Content/Data/Custom/custom.gcm", File.ReadAllLines("Content/Data/default.gcm")[0]
            + "\nHermit\tHermit\tMagic\t5\tSlow\tStaff\t\t0\tMeditate\tRests a while.\tHealth1\tPassive\n");
        using (FileStream png = File.Create("Content/Data/Custom/Hermit.png"))
            new Microsoft.Xna.Framework.Graphics.Texture2D(game.GraphicsDevice, 32, 18).SaveAsPng(png, 32, 18);
        try
        {
            JobManager.LoadCustomJobs();
            // Toggled off first so activating runs again with the files just written.
            JobManager.SetTreeActive(false, "Custom");
            JobManager.SetTreeActive(true, "Custom");

            Job hermit;
            Assert.True(JobManager.GetJob("Hermit", out hermit));
            // A width of 32 shows the texture came from Hermit.png.
            Assert.Equal(32, hermit.BaseTexture.Width);
            Assert.Contains(hermit, JobManager.GetAllJobsFromRound(0));
        }
        finally
        {
            JobManager.SetTreeActive(false, "Custom");
            File.Delete("Content/Data/Custom/custom.gcm");
            File.Delete("Content/Data/Custom/Hermit.png");
        }

        // Jobs that lead back to each other list each job once, in the first round it is reached.
        File.WriteAllText("Content/Data/Custom/custom.gcm", File.ReadAllLines("Content/Data/default.gcm")[0]
            + "\nSeeker\tHermit\tMagic\t5\tSlow\tStaff\tDreamer\t0\tMeditate\tRests a while.\tHealth1\tPassive"
            + "\nDreamer\tHermit\tMagic\t5\tSlow\tStaff\tWaker\t0\tMeditate\tRests a while.\tHealth1\tPassive"
            + "\nWaker\tHermit\tMagic\t5\tSlow\tStaff\tDreamer\t0\tMeditate\tRests a while.\tHealth1\tPassive\n");
        try
        {
            JobManager.LoadCustomJobs();
            Dictionary<int, List<Job>> rounds = null;
            // The jobs lead Dreamer to Waker and back again. If jobs were revisited, this would
            // never return, so the 20-second wait turns a hang into a failure.
            Assert.True(Task.Run(() => rounds = JobManager.CalculateJobsPerRound("Custom")).Wait(TimeSpan.FromSeconds(20)));
            List<string> names = rounds.Values.SelectMany(round => round).Select(job => job.Name).ToList();
            Assert.Single(names, "Dreamer");
            Assert.Single(names, "Waker");
        }
        finally
        {
            File.Delete("Content/Data/Custom/custom.gcm");
        }
    }
}
