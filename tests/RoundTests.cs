using System;
using System.IO;
using System.Linq;
using Grand_Class_Melee;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Steamworks;
using Xunit;

/// <summary>
/// Rounds in the arena: the fight itself, its end and the scores between rounds.
/// </summary>
[Collection("Game")]
public class RoundTests : IDisposable
{
    readonly TestGame game;

    public RoundTests(GameFixture fixture)
    {
        game = fixture.Game;
        // xUnit builds a new instance for each test, so every test starts with no players.
        ScreenManager.ResetGame();
    }

    /// <summary>
    /// Runs after every test, putting back the round length and zoom that some tests change.
    /// </summary>
    public void Dispose()
    {
        Options.RoundLength = 120000;
        ScreenManager.DynamicZoom = true;
    }

    /// <summary>
    /// Two players on open ground, as PlayerSelectScreen starts them, the first with the second
    /// ability chosen for it from round 2 on, and the round screen over them with its count-down
    /// done.
    /// </summary>
    GameplayScreen Arena(string firstJob, string secondJob, int secondTeam, Vector3 first, Vector3 second, string secondAbility = null)
    {
        Job job;
        PlayerManager.AddPlayer(new Player(PlayerIndex.One, ControllerType.Keyboard, 1), 0);
        JobManager.GetJob(firstJob, out job);
        PlayerManager.Player(PlayerIndex.One).StartRound(job, secondAbility == null ? null : JobManager.GetAbility(secondAbility));
        // The second player is on a gamepad, so the keys pressed drive only player one.
        PlayerManager.AddPlayer(new Player(PlayerIndex.Two, ControllerType.GamePad1, 2), secondTeam);
        JobManager.GetJob(secondJob, out job);
        PlayerManager.Player(PlayerIndex.Two).StartRound(job, null);
        PlayerManager.Player(PlayerIndex.One).Position = first;
        PlayerManager.Player(PlayerIndex.Two).Position = second;

        // The arena is always generated as Wood.
        Options.CurrentBiome = Biome.Wood;
        Terrain terrain = new Terrain();
        terrain.LoadContent(null);
        terrain.ResetTerrain();
        GameplayScreen screen = new GameplayScreen(terrain);
        game.Show(screen);
        return screen;
    }

    Player One { get { return PlayerManager.Player(PlayerIndex.One); } }
    Player Two { get { return PlayerManager.Player(PlayerIndex.Two); } }

    [Fact]
    public void ArrowKeysMoveTheKeyboardPlayer()
    {
        Arena("Squire", "Apprentice", 1, new Vector3(300, 300, 0), new Vector3(900, 300, 0));
        float x = One.Position.X;
        game.Hold(Keys.Right, 30);
        // 30 frames of Right have to cover more than 30 units.
        Assert.True(One.Position.X > x + 30);
        Assert.Equal(Direction.Right, One.Direction);
    }

    [Fact]
    public void SlashHurtsAnEnemyInReachButNotATeammate()
    {
        // 30 units below, within the slash's reach when facing Down.
        Arena("Squire", "Apprentice", 1, new Vector3(600, 300, 0), new Vector3(600, 330, 0));
        One.Direction = Direction.Down;
        game.Press(Keys.X);
        game.Frames(20);
        // Stamina is full health, so a single slash leaves Stamina minus Attack.
        Assert.Equal(Two.Stamina - One.Attack, Two.Health);
        Assert.Equal(One.Attack, One.Score(ScoringMetric.damage_done));

        ScreenManager.ResetGame();
        // Team 0 is player one's team, which makes player two a teammate.
        Arena("Squire", "Apprentice", 0, new Vector3(600, 300, 0), new Vector3(600, 330, 0));
        One.Direction = Direction.Down;
        game.Press(Keys.X);
        game.Frames(20);
        Assert.Equal(Two.Stamina, Two.Health);
    }

    [Fact]
    public void BladesThatMeetThrowBothFightersBack()
    {
        Arena("Squire", "Apprentice", 1, new Vector3(600, 300, 0), new Vector3(600, 340, 0));
        One.Direction = Direction.Down;
        Two.Direction = Direction.Up;
        // Two swings first and One within the same 4 frames, so the blades meet.
        Two.TryAttack();
        game.Press(Keys.X);
        game.Frames(4);
        Assert.Equal(PlayerState.Parry, One.PlayerState);
        Assert.Equal(PlayerState.Parry, Two.PlayerState);
        Assert.Equal(One.Stamina, One.Health);
        Assert.Equal(Two.Stamina, Two.Health);
    }

    [Fact]
    public void FireBoltFliesAndBurnsTheEnemyItMeets()
    {
        Arena("Squire", "Apprentice", 1, new Vector3(400, 300, 0), new Vector3(700, 300, 0));
        One.Direction = Direction.Right;
        // S is the primary ability on the keyboard.
        game.Press(Keys.S);
        Assert.Equal(PlayerState.Casting, One.PlayerState);
        // 120 frames give the bolt time to cross the 300 units between the players.
        game.Frames(120);
        Assert.Equal(Two.Stamina - 2, Two.Health);
        Assert.True(One.Cooldown_timer_primary > 0);
    }

    /// <summary>
    /// What the game prints while the action runs.
    /// </summary>
    static string Log(Action action)
    {
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        // Console output is redirected only for the action; finally restores it even if the action
        // throws.
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    [Fact]
    public void SecondaryCastsOnlyTheSecondAbilityChosenOnPlayerSelect()
    {
        Arena("Squire", "Apprentice", 1, new Vector3(400, 300, 0), new Vector3(700, 300, 0));
        // With no second ability chosen, A has to do nothing and log no missing ability.
        Assert.DoesNotContain("was not found", Log(() => game.Press(Keys.A)));
        Assert.Equal(PlayerState.Idle, One.PlayerState);

        ScreenManager.ResetGame();
        Arena("Squire", "Apprentice", 1, new Vector3(400, 300, 0), new Vector3(700, 300, 0), "Haste");
        double speed = One.Speed;
        game.Press(Keys.A);
        Assert.True(One.Speed > speed);

        // A technique pressed while the other slot casts waits for its turn.
        ScreenManager.ResetGame();
        Arena("Soldier", "Apprentice", 1, new Vector3(400, 300, 0), new Vector3(700, 300, 0), "Ensnare");
        game.Press(Keys.A);
        game.Press(Keys.S);
        game.Frames(90);
        Assert.True(One.Cooldown_timer_secondary > 0);
        Assert.True(One.Cooldown_timer_primary <= 0);
    }

    /// <summary>
    /// A custom effect that follows the nearest enemy backs away from it up close and closes in
    /// from afar.
    /// </summary>
    [Fact]
    public void FollowingEffectKeepsItsDistanceFromTheEnemy()
    {
        // The header line of the shipped file followed by one tab-separated row; finally deletes
        // the file so later loads never see it.
        File.WriteAllText("Content/Data/Custom/follow.gcfx", File.ReadAllLines("Content/Data/projectiles.gcfx")[0]
            + "\nFollower\tFireball\t64,64\t4,1\t\ttrue\t3\tAbovePlayer\t\tfalse\tFollowing\t\t\tfalse\t\t\tEnemy\t2\t0.5\n");
        try
        {
            EffectManager.LoadCustomEffects();
            Arena("Squire", "Apprentice", 1, new Vector3(400, 300, 0), new Vector3(700, 300, 0));
            // The enemy of player two is player one at x 400: "near" starts 30 units from it,
            // "far" 250.
            Effect near = new Effect("Follower", PlayerIndex.Two, new Vector3(430, 300, 0), Direction.Left, Target.Enemy);
            Effect far = new Effect("Follower", PlayerIndex.Two, new Vector3(650, 300, 0), Direction.Right, Target.Enemy);
            near.Update(16);
            far.Update(16);
            // Up close the effect moves away (+X); from afar it closes in (-X).
            Assert.True(near.MovementVector.X > 0);
            Assert.True(far.MovementVector.X < 0);
        }
        finally
        {
            File.Delete("Content/Data/Custom/follow.gcfx");
        }
    }

    /// <summary>
    /// A custom tree whose jobs lunge, spin and heal around them: the lunge's blow lands in front,
    /// below the reach of the blade, and every effect the techniques and the aura name is found.
    /// </summary>
    [Fact]
    public void CustomTechniquesAndAurasShowTheirEffectsAndTheLungeHurts()
    {
        // The header line of the shipped jobs file followed by three custom jobs; finally deletes
        // the file.
        File.WriteAllText("Content/Data/Custom/techniques.gcm", File.ReadAllLines("Content/Data/default.gcm")[0]
            + "\nLunger\tSquire\tMelee\t6\tAverage\tSword\t\t0\tLunge\tLunges.\tMelee1\tActive\tBigblow1\t-1\t5\tNone\tEnemy\tNone\tLunge"
            + "\nSpinner\tSquire\tMelee\t6\tAverage\tSword\t\t0\tWhirlwind\tSpins.\tMelee1\tActive\tBigblow1\t-1\t5\tNone\tEnemy\tNone\tWhirlwind"
            + "\nHealer\tApprentice\tMagic\t6\tAverage\tStaff\t\t0\tHealing Aura\tHeals.\tHealth1\tActive\tPillarheal\t0\t10\tNone\tSelf\tNone\tNone\t\t\t\t\t\tHealingAura\t10\n");
        try
        {
            JobManager.LoadCustomJobs();
            JobManager.SetTreeActive(false, "Custom");
            JobManager.SetTreeActive(true, "Custom");
            // Two stands 100 units to the right and 20 below, in front of the lunge but below the
            // blade's line.
            Arena("Lunger", "Healer", 1, new Vector3(400, 300, 0), new Vector3(500, 320, 0), "Whirlwind");
            One.Direction = Direction.Right;
            string log = Log(() =>
            {
                game.Press(Keys.S);
                game.Frames(30);
                Assert.Equal(Two.Stamina - One.Attack, Two.Health);
                game.Press(Keys.A);
                // Two casts its own primary, the healing aura, directly.
                Two.Ability_Primary.BeginCasting(PlayerIndex.Two, true);
                game.Frames(30);
            });
            Assert.DoesNotContain("was not found", log);
        }
        finally
        {
            // Turned off so later tests see only the shipped trees.
            JobManager.SetTreeActive(false, "Custom");
            File.Delete("Content/Data/Custom/techniques.gcm");
        }
    }

    /// <summary>
    /// A CPU of the Magic personality mostly keeps away: it leaves the keyboard player for the
    /// open middle of the arena.
    /// </summary>
    [Fact]
    public void MagicCpuKeepsAwayFromItsTarget()
    {
        Job job;
        PlayerManager.AddPlayer(new Player(PlayerIndex.One, ControllerType.Keyboard, 1), 0);
        JobManager.GetJob("Squire", out job);
        One.StartRound(job, null);
        CPUPlayer cpu = new CPUPlayer(PlayerIndex.Two, 2, Difficulty.Hard);
        PlayerManager.AddPlayer(cpu, 1);
        JobManager.GetJob("Magus", out job);
        cpu.StartRound(job, null);
        cpu.Personality = Personality.Magic;
        // The CPU starts 450 units below the player at the same x, so passing x 300 means it moved
        // out toward the middle.
        One.Position = new Vector3(150, 150, 0);
        cpu.Position = new Vector3(150, 600, 0);

        Options.CurrentBiome = Biome.Wood;
        Terrain terrain = new Terrain();
        terrain.LoadContent(null);
        terrain.ResetTerrain();
        // The CPU reads the terrain before the screen starts updating it.
        cpu.Initialize(terrain);
        game.Show(new GameplayScreen(terrain));
        game.Frames(240);
        Assert.True(cpu.Position.X > 300);
    }

    [Fact]
    public void HasteSpeedsUpOnlyItsCaster()
    {
        Arena("Apprentice", "Squire", 1, new Vector3(400, 300, 0), new Vector3(700, 300, 0));
        double speed = One.Speed, other = Two.Speed;
        // Haste is the Apprentice's primary, bound to S.
        game.Press(Keys.S);
        Assert.True(One.Speed > speed);
        Assert.Equal(other, Two.Speed);
    }

    [Fact]
    public void CameraHoldsTheLivingPlayersOrTheWholeArena()
    {
        // 100 units apart, close enough for half zoom.
        Arena("Squire", "Apprentice", 1, new Vector3(600, 350, 0), new Vector3(700, 380, 0));
        game.Frames(2);
        Assert.Equal(ZoomMode.Half, GameplayScreen.ZoomMode);
        // Opposite corners need the whole arena.
        Two.Position = new Vector3(1150, 650, 0);
        One.Position = new Vector3(100, 100, 0);
        game.Frames(2);
        Assert.Equal(ZoomMode.Full, GameplayScreen.ZoomMode);
        // With dynamic zoom off the camera stays on the whole arena even with the players close;
        // Dispose turns it back on.
        ScreenManager.DynamicZoom = false;
        Two.Position = new Vector3(700, 380, 0);
        One.Position = new Vector3(600, 350, 0);
        game.Frames(2);
        Assert.Equal(ZoomMode.Full, GameplayScreen.ZoomMode);
    }

    [Fact]
    public void RoundEndsWhenTheTimeIsUp()
    {
        Options.RoundLength = 3000;
        Arena("Squire", "Apprentice", 1, new Vector3(200, 200, 0), new Vector3(1000, 600, 0));
        game.Frames(100);
        Assert.Null(game.Screen<RoundOverScreen>());
        game.Frames(60);
        Assert.NotNull(game.Screen<RoundOverScreen>());
        Assert.Equal(1, ScreenManager.Round);
        Assert.True(One.NotDead && Two.NotDead);
    }

    [Fact]
    public void KnockOutEndsTheRoundAndPlayerSelectScoresItAndItsAchievements()
    {
        Scoring.battleMode = BattleMode.Battle;
        Arena("Squire", "Apprentice", 1, new Vector3(600, 300, 0), new Vector3(600, 330, 0));
        One.Direction = Direction.Down;
        int kills;
        // Read first, so the stored stat can be checked to rise by exactly one kill.
        SteamUserStats.GetStat("Kills", out kills);
        for (int i = 0; i < 6 && game.Screen<RoundOverScreen>() == null; i++)
        {
            // Put back in reach before every slash; six tries at most.
            Two.Position = new Vector3(600, 330, 0);
            game.Press(Keys.X);
            game.Frames(60);
        }
        Assert.NotNull(game.Screen<RoundOverScreen>());
        Assert.False(Two.NotDead);

        Assert.NotNull(game.Await<PlayerSelectScreen>());
        Assert.Equal(1, Scoring.GetMetrics(ScoringMetric.kills, 0));
        Assert.Equal(1, Scoring.GetMetrics(ScoringMetric.deaths, 1));
        // The winner scores surviving, one kill and top damage; the loser only its one death.
        int expected = Scoring.ScoreWeights(ScoringType.Survived) + Scoring.ScoreWeights(ScoringType.PerKill) + Scoring.ScoreWeights(ScoringType.TopDamage);
        Assert.Equal(expected, Scoring.GetScoreInt(ScoringType.Total, 0));
        Assert.Equal(Scoring.ScoreWeights(ScoringType.PerDeath), Scoring.GetScoreInt(ScoringType.Total, 1));

        // An untouched round win is an achievement, and the kill is stored with the stats.
        bool achieved;
        SteamUserStats.GetAchievement(Achievement.UNTOUCHABLE.ToString(), out achieved);
        Assert.True(achieved);
        int stored;
        SteamUserStats.GetStat("Kills", out stored);
        Assert.Equal(kills + 1, stored);
    }
}
