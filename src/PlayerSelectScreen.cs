/*
 * Runs the screen between rounds where players join, pick a job and ability, see their placings,
 * and, in the ranked modes, see a leaderboard. The constructor forces the ranked settings and
 * builds the spectator text and leaderboard widgets. LoadContent then picks the biome, lays out
 * the selectors, scores the finished round and unlocks achievements. Update fills the leaderboard
 * once, counts down the spectator timer, and pushes the gameplay screens once the static Starting
 * flag is set. HandleInput gives each joining input the first free selector, handles biome keys
 * and exit, and sets Starting from TryStartGame, which creates the human and CPU players.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
namespace Grand_Class_Melee
{
    /// <summary>
    /// Allows the player to select job and ability
    /// </summary>
    class PlayerSelectScreen : GameScreen
    {
        /// <summary>
        /// One selector per slot, added in player index order: four in Battle, one otherwise.
        /// LoadContent and TryStartGame index this list by player index, so that order must hold.
        /// </summary>
        List<PlayerSelector> playerSelectors = new List<PlayerSelector>();
        MenuText roundText;
        Terrain terrain;
        Texture2D backgroundTexture1, backgroundTexture2;
        Texture2D leftSpot, rightSpot;
        /// <summary>
        /// Pulses between 200 and 240 over a 6000 ms cycle, driven by transitionTime. At 1500 ms
        /// the sine is 1, giving 240; at 4500 ms it is -1, giving 200.
        /// </summary>
        private byte alpha
        {
            get
            {
                return (byte)(220 + (20 * Math.Sin((((double)transitionTime / 6000) * 2 * Math.PI))));
            }
        }

        /// <summary>
        /// Holds either the F1 hint (first Battle round) or the spectator countdown. It stays null
        /// when neither applies, so every use checks it or runs only in spectator mode.
        /// </summary>
        TextObject spectateText;
        bool spectateTextVisible;
        /// <summary>
        /// Milliseconds into the alpha pulse cycle; Update wraps it back to 0 at 6000.
        /// </summary>
        int transitionTime = 0;
        /// <summary>
        /// Leaderboard panel (t) and header bar (u). They are only created in the ranked modes and
        /// stay null in Battle.
        /// </summary>
        MenuObject_button t;        MenuObject_button u;
        TextObject[] texts = new TextObject[10];
        MenuObject_texture[] icons = new MenuObject_texture[10];
        BattleMode battleMode;
        /// <summary>
        /// Set when a later round starts with no humans. The screen then counts spectatorTimer down
        /// and starts the next round on its own.
        /// </summary>
        bool spectatorMode = false;
        int spectatorTimer = 0;

        ContentManager content;        
        /// <summary>
        /// Ranked modes overwrite the game speed, round length, health drops and start round.
        /// ConfirmExitMessageBoxAccepted restores them from the options screen when leaving.
        /// </summary>
        public PlayerSelectScreen(BattleMode battleMode)
        {
            Scoring.battleMode = battleMode;
            this.battleMode = battleMode;
            if (battleMode != BattleMode.Battle)
            {
                Options.HealthDrops = false;
                Options.GameSpeed = 1f;
                Options.RoundLength = 120000;
                // Both Round and StartRound are reset, so a ranked game always begins from round
                // 0.
                if (ScreenManager.StartRound != 0)
                {
                    ScreenManager.Round = ScreenManager.StartRound = 0;
                }
            }
            if (Options.IsDemoMode && ScreenManager.Is_First_Round)
            {
                AddObject(new DemoModeText(new Vector2(Window.Width * 0.62f, Window.Height * 0.52f), 0.2f));
                AddObject(new DemoModeText(new Vector2(Window.Width * 0.84f, Window.Height * 0.52f), 0.2f));
            }
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.7);
            // Starting is static and survives from the previous screen. Without this reset, Update
            // would launch gameplay on the first frame.
            Starting = false;
            terrain = new Terrain();
            // The F1 hint appears only in a non-demo first round of Battle. Later rounds instead
            // check whether any human is left.
            if (ScreenManager.Is_First_Round && !Options.IsDemoMode)
            {
                if (battleMode == BattleMode.Battle)
                {
                    GameObjects.Add(spectateText = new TextObject("Press F1 for Spectator Mode", new Vector2(80, Window.Height - 100), Justified.left, 0.2f));
                    spectateTextVisible = true;
                }
            }
            else if(!ScreenManager.Is_First_Round)
            {
                int humanCount = PlayerManager.HumanCount;
                // No humans remain, so the screen becomes a countdown. 11000 ms shows "11s" first,
                // because integer division gives 11000 / 1000 = 11; the last round waits 16000 ms
                // before a new game.
                if (humanCount <= 0)
                {
                    spectatorMode = true;
                    spectatorTimer = 11000;
                    if (!ScreenManager.Is_Last_Round)
                        GameObjects.Add(spectateText = new TextObject(spectatorTimer / 1000 + "s until next round", new Vector2(80, 100), Justified.left, 0.2f));
                    else
                    {
                        spectatorTimer = 16000;
                        GameObjects.Add(spectateText = new TextObject("Next game begins in " + spectatorTimer / 1000 + "s", new Vector2(80, 100), Justified.left, 0.2f));
                    }
                }
            }
            if (battleMode != BattleMode.Battle)
            {
                // Starts the leaderboard request. Update polls SteamScript.DownloadedLeaderboards
                // and fills the rows once it is ready.
                SteamScript.UpdateLeaderboard(battleMode);
                GameObjects.Add(new TextObject("Leaderboard:", new Vector2((Window.Width * 6) / 10, 170), Justified.center, 0.35f));
                GameObjects.Add(u = new MenuObject_button(ButtonStyle.Style6, new Vector2((Window.Width * 6) / 10, 165), new Vector2(Window.Width / 3, 64)));
                u.Button.Depth = 0.999f;
                GameObjects.Add(t = new MenuObject_button(ButtonStyle.Style2, new Vector2((Window.Width * 6) / 10, (Window.Height / 2 + 60)), new Vector2((Window.Width * 2) / 5 + 32, (Window.Height * 5) / 8 - 64)));
                // Ten leaderboard rows, 39 px apart, starting at y = 205 + 39 = 244. Each row has
                // a text and an icon 140 px to its right. The icon's animations are "none" plus
                // "1" to "4", and Update picks one from the entry's start job.
                for (int i = 0; i < 10; i++)
                {
                    GameObjects.Add(texts[i] = new TextObject("", new Vector2((Window.Width * 3) / 7 - 20, 205 + 39 * (i + 1) + 4), Justified.left, 0.2f));
                    Texture2D t1, t2;
                    TextureManager.GetTexture(MenuTexture.emoticon_compiler_base, out t1);
                    TextureManager.GetTexture(MenuTexture.emoticon_compiler_greyscale, out t2);
                    GameObjects.Add(icons[i] = new MenuObject_texture(t1, t2, new Point(54, 54), new Vector2((Window.Width * 3) / 7 + 120, 205 + 39*(i  + 1)), new Animation[5]{new Animation("none", new Point(0,1)), new Animation("1", new Point(0,0)), new Animation("2", new Point(1,0)), new Animation("3", new Point(2,0)), new Animation("4", new Point(3,0))  }));
                }
            }
        }

        /// <summary>
        /// These counters are incremented at most once per LoadContent, one round each, and last
        /// the whole game: ScreenManager.ResetGame sets them back to 0.
        /// </summary>
        internal static int winAgainst3HardAICount = 0;
        /// <summary>
        /// Counts rounds won by a lone human against three Hard (or three Crazy) CPUs. The last
        /// round unlocks an achievement once a count reaches 8.
        /// </summary>
        internal static int winAgainst3CrazyAICount = 0;

        /// <summary>
        /// Becomes true once the leaderboard rows have been filled or the failure message shown, so
        /// that work runs only once.
        /// </summary>
        bool found = false;
        /// <summary>
        /// Load level
        /// </summary>
        public override void LoadContent()
        {
            Random random = new Random();
            // The first round takes the starting biome. Random resolves through Next(4) + 1,
            // giving a biome value from 1 to 4.
            if (ScreenManager.Is_First_Round)
            {
                Options.CurrentBiome = Options.StartingBiome;
                if (Options.CurrentBiome == Biome.Random)
                    Options.CurrentBiome = (Biome)random.Next(4) + 1;
            }
            else
            {
                switch (Options.NextBiomeStyle)
                {
                    case NextBiomeStyle.Same:
                        break;
                    case NextBiomeStyle.Next:
                        // Steps through the biomes in enum order and wraps from Ruin back to Wood.
                        Options.CurrentBiome = Options.CurrentBiome + 1;
                        if (Options.CurrentBiome > Biome.Ruin)
                            Options.CurrentBiome = Biome.Wood;
                        break;
                    case NextBiomeStyle.Random:
                        Options.CurrentBiome = (Biome)random.Next(4) + 1;
                        break;
                }
            }
            // A fresh ContentManager is created for the terrain each time this screen loads.
            content = new ContentManager(ScreenManager.Game.Services, "Content");
            terrain.LoadContent(content);

            int edgeSpacing1 = 46;
            int elementWidth1 = 256;
            int elementHeight1 = 480;
            // space between elements
            int spacing = (Window.Width - edgeSpacing1 * 2 - elementWidth1 * 4) / 5;

            int wins = 0;
            int kills = 0;
            int spectatorCount = 0;
            
            // Scores must be calculated before Scoring.Places reads them below. The first round
            // has no results to score.
            if (!ScreenManager.Is_First_Round)
                Scoring.CalculateScore();
            if (battleMode == BattleMode.Battle)
            {
                for (int i = 0; i < 4; i++)
                {

                    // Each selector is centred in its 256 px column. With 32 px spacing, slot 0
                    // sits at x = 46 + 0 + 32 + 128 = 206 and slot 1 at x = 46 + 256 + 64 + 128 =
                    // 494. All slots share one y, 30 px above the bottom margin band.
                    Vector2 position = new Vector2(edgeSpacing1 + (elementWidth1 * i) + (spacing * (i + 1)) + (elementWidth1 / 2), (Window.Height - edgeSpacing1 - spacing - (elementHeight1 / 2)) - 30);
                    playerSelectors.Add(new PlayerSelector(i, position));
                }
            }
            else
            {
                // The single ranked selector takes the position of Battle slot 0.
                Vector2 position = new Vector2(edgeSpacing1 + spacing + (elementWidth1 / 2), (Window.Height - edgeSpacing1 - spacing - (elementHeight1 / 2)) - 30);
                playerSelectors.Add(new PlayerSelector(0, position));
            }

            // Steam Achievements
            int topScore;
            int bottomScore;
            // Places gives each player index its placing, where 0 means first. It also returns the
            // highest and lowest total scores.
            int[] places = Scoring.Places(out topScore, out bottomScore);
            bool winByDefault = false;
            int humanCount = PlayerManager.HumanCount;
            int playerCount = PlayerManager.PlayerCount;
            string winner = "";
            if (!ScreenManager.Is_First_Round)
            {
                foreach (PlayerSelector ps in playerSelectors)
                {
                    int playerIndex = ps.PlayerIndex;
                    // A value above 0 in IsPlaying means the slot is in the game; the stored value
                    // is the team plus one.
                    if (PlayerManager.IsPlaying[playerIndex] > 0)
                    {
                        playerSelectors[playerIndex].Place = places[playerIndex];
                        int total = Scoring.GetScoreInt(ScoringType.Total, playerIndex);
                        // Only a player whose total equals the lowest score, and who is not also
                        // at the top, is marked last. With totals 3, 3 and 3, top equals bottom
                        // and nobody is marked.
                        if (total == bottomScore && total != topScore)
                        {
                            playerSelectors[playerIndex].IsLast = true;
                        }
                        else
                        {
                            playerSelectors[playerIndex].IsLast = false;
                        }

                        // Steam Achievements
                        Player player = PlayerManager.Player((PlayerIndex)playerIndex);                        
                        if (player.IsHuman)
                        {
                            // score[0] of at least 1 counts as having won the round. score[1] is
                            // summed into the kill count sent to OnRoundOver.
                            bool wonRound = player.score[0] >= 1;
                            bool isWinner = places[playerIndex] == 0;
                            if (ScreenManager.Is_Last_Round)
                            {
                                // wins is a flag, not a count: it becomes 1 if any human finishes
                                // first on the last round.
                                if (isWinner)
                                    wins = 1;
                            }
                            kills += player.score[1];
                            if (wonRound)
                            {
                                // If several humans won the round, the job name of the last one in
                                // the loop is the one reported.
                                winner = player.Job.Name;
                            }
                            // winByDefault makes the last-round achievements fire only once, for
                            // the first human found, no matter how many humans there are. It also
                            // stops spectatorCount from being set further below.
                            if (ScreenManager.Is_Last_Round && !winByDefault)
                            {
                                AchievementHelper.AchivementUnlocked(Achievement.A_MAIDEN_NO_LONGER);
                                winByDefault = true;
                                if (humanCount == 4)
                                {
                                    AchievementHelper.AchivementUnlocked(Achievement.LAN_PARTY);
                                }
                                else if (humanCount == 1 && playerCount == 4)
                                {
                                    if (isWinner)
                                        AchievementHelper.AchivementUnlocked(Achievement.ONE_MAN_ARMY);
                                }
                            }
                            // This check only counts a single human playing against three CPUs.
                            if (humanCount == 1 && playerCount == 4)
                            {
                                if (wonRound)
                                {
                                    // Steam Achievement
                                    bool is_hard_AI = true;
                                    bool is_crazy_AI = true;
                                    foreach (CPUPlayer cpu in PlayerManager.EveryCPU)
                                    {
                                        switch (cpu.Difficulty)
                                        {
                                            case Difficulty.Hard:
                                                is_crazy_AI = false;
                                                break;
                                            case Difficulty.Crazy:
                                                is_hard_AI = false;
                                                break;
                                            default:
                                                is_crazy_AI = false;
                                                is_hard_AI = false;
                                                break;
                                        }
                                    }
                                    if (is_hard_AI)
                                    {
                                        winAgainst3HardAICount++;
                                    }
                                    else if (is_crazy_AI)
                                    {
                                        winAgainst3CrazyAICount++;
                                    }
                                    if (ScreenManager.Is_Last_Round)
                                    {
                                        // Both counters are compared only on the last round, but
                                        // they keep accumulating over every round of the game.
                                        if (winAgainst3HardAICount >= 8)
                                        {
                                            AchievementHelper.AchivementUnlocked(Achievement.THE_CHOSEN_ONE);
                                        }
                                        if (winAgainst3CrazyAICount >= 8)
                                        {
                                            AchievementHelper.AchivementUnlocked(Achievement.THE_REAL_CHOSEN_ONE);
                                        }
                                    }
                                }
                            }
                            if (wonRound)
                            {
                                // Requires health strictly between 0 and 1 at round end.
                                if (player.Health < 1 && player.Health > 0)
                                {
                                    AchievementHelper.AchivementUnlocked(Achievement.CLOSE_SHAVE);
                                }
                                // Requires health to be at or above the Stamina value at round
                                // end.
                                if (player.Health >= player.Stamina)
                                {
                                    AchievementHelper.AchivementUnlocked(Achievement.UNTOUCHABLE);
                                }
                            }
                        }
                    }
                }
            }
            // Steam Achievement
            if (ScreenManager.Is_Last_Round && !winByDefault)
                spectatorCount = 1;
            // The last round shows "Results". Other rounds show the zero-based Round plus one, so
            // Round 0 reads "Round 1".
            if (ScreenManager.Is_Last_Round)
            {
                roundText = new MenuText(new Vector2(Window.Width / 2, 100), Fonts.scale_ScreenName, Color.White, "Results");
            }
            else
            {
                roundText = new MenuText(new Vector2(Window.Width / 2, 100), Fonts.scale_ScreenName, Color.White, "Round " + (ScreenManager.Round + 1));
            }
            TextureManager.GetTexture(MenuTexture.frame_title_left, out backgroundTexture1);
            TextureManager.GetTexture(MenuTexture.frame_title_right, out backgroundTexture2);
            TextureManager.GetTexture(MenuTexture.spotlight_left, out leftSpot);
            TextureManager.GetTexture(MenuTexture.spotlight_right, out rightSpot);
            base.LoadContent();
            // Set only after base.LoadContent, so the round text is not drawn before loading
            // finishes.
            drawRoundText = true;
            // Also runs in the first round, where kills and wins are 0 and winner is empty.
            // spectatorCount is 1 only on a last round where no human was counted.
            AchievementHelper.OnRoundOver(kills, wins, spectatorCount, winner);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The leaderboard widgets are not in the selector list, so their fade is copied from
            // this screen each frame.
            if (battleMode != BattleMode.Battle)
            {
                if (t != null)
                {
                    t.TransitionAlpha = TransitionAlpha;
                }
                if (u != null)
                {
                    u.TransitionAlpha = TransitionAlpha;
                }
                for (int i = 0; i < 10; i++)
                {
                    if (icons[i] != null)
                    {
                        icons[i].TransitionAlpha = TransitionAlpha;
                    }
                }
                if (!found)
                {
                    // Also fires when Steam is not running. GetLeaderboard then drives the branch
                    // below, which can show the failure message instead of waiting forever.
                    if (SteamScript.DownloadedLeaderboards || !Steamworks.SteamAPI.IsSteamRunning())
                    {
                        found = true;
                        List<LeaderboardInfo> leaderboard;
                        if (SteamScript.GetLeaderboard(out leaderboard))
                        {
                            // e walks the ten rows in list order, so the leaderboard list is
                            // expected to hold at most ten entries.
                            int e = 0;
                            foreach (LeaderboardInfo info in leaderboard)
                            {
                                // A null entry shows dots and leaves that row's icon on its
                                // earlier animation and colour.
                                if (info == null)
                                {
                                    texts[e].Text = " . . . ";
                                }
                                else
                                {
                                    // Keeps only characters found in the font's character list, so
                                    // the row holds only glyphs the font can draw.
                                    StringBuilder sb = new StringBuilder();
                                    var text = Fonts.Font.Characters;
                                    string s = info.ToString();
                                    for (int i = 0;i < s.Length;i++)
                                    {
                                        if (text.Contains(s[i]))
                                        {
                                            sb.Append(s[i]);
                                        }
                                    }
                                    texts[e].Text = sb.ToString();
                                    // Start jobs outside 1 to 4 are shown as job 1, because only
                                    // animations "1" to "4" exist. This also changes the entry
                                    // object itself.
                                    if (info.StartJob != 1 && info.StartJob != 2 && info.StartJob != 3 && info.StartJob != 4)
                                    {
                                        info.StartJob = 1;
                                    }
                                    icons[e].PlayAnimation(info.StartJob + "");
                                    icons[e].MenuColor = PlayerManager.GetTeamColor(info.Team);
                                }
                                texts[e].Justified = Justified.left;
                                e++;
                            }
                        }
                        else
                        {
                            GameObjects.Add(new TextObject("Leaderboards could\nnot be loaded.", new Vector2((Window.Width * 6) / 10, 400), Justified.center, 0.2f));
                        }
                    }
                }
            }
            if (spectatorMode)
            {
                // The shown seconds use integer division: 10500 ms remaining shows "10s". Once the
                // timer reaches 0 or below, HandleInput starts the round.
                spectatorTimer -= gameTime.ElapsedGameTime.Milliseconds;
                if (!ScreenManager.Is_Last_Round)
                    spectateText.Text = spectatorTimer / 1000 + "s until next round";
                else
                    spectateText.Text = "Next game begins in " + spectatorTimer / 1000 + "s";
            }
            transitionTime += gameTime.ElapsedGameTime.Milliseconds;
            // Wrapping keeps the sine input within one 6000 ms cycle.
            if (transitionTime >= 6000)
            {
                transitionTime = 0;
            }
            int takenCount = 0;
            foreach (PlayerSelector ps in playerSelectors)
            {
                // Counts selectors that are past not_playing and join_game, that is, slots someone
                // has taken.
                if (ps.CurrentState != SelectionState.not_playing && ps.CurrentState != SelectionState.join_game)
                {
                    takenCount++;
                }
                ps.Update(gameTime);
                ps.TransitionAlpha = TransitionAlpha;
            }
            // The F1 hint is shown while no slot is taken and hidden with a fully transparent
            // colour once one is. Spectator mode is excluded because spectateText then holds the
            // countdown.
            if (takenCount == 0 && !spectateTextVisible && spectateText != null && !spectatorMode )
            {
                spectateText.Color = Color.White;
                spectateTextVisible = true;
            }
            else if (takenCount != 0 && spectateTextVisible && spectateText != null && !spectatorMode )
            {
                spectateText.Color = new Color(255, 255, 255, 0);
                spectateTextVisible = false;
            }
            // The terrain animates until the start is accepted. After that, the next screens are
            // pushed only while this screen is not exiting and has focus.
            if (!Starting)
            {
                terrain.Update(gameTime.ElapsedGameTime.Milliseconds, true);
            }
            else if (!IsExiting && !otherScreenHasFocus)
            {
                // In demo mode, from round 4 on, play moves to the demo screen instead of another
                // round.
                if (ScreenManager.Round >= 4 && Options.IsDemoMode)
                {
                    ScreenManager.AddScreen(new BackgroundScreen());
                    ScreenManager.AddScreen(new DemoScreen());
                }
                else
                {
                    // The same terrain object is handed to gameplay, so the biome and layout
                    // chosen here carry over.
                    ScreenManager.AddScreen(new GameplayScreen(terrain));
                    ScreenManager.AddScreen(new CountingScreen());
                }
                ExitScreen();
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        /// <summary>
        /// Draw level
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Centres for the left and right spotlights and frames. Each texture's (640, 720)
            // pixel is placed on these points at half scale.
            Vector2 a = new Vector2(Window.Width / 4, Window.Height / 2);
            Vector2 b = new Vector2((Window.Width / 4) * 3, Window.Height / 2);
            Color thisColor = Color.White;
            thisColor.A = alpha;
            // The terrain has its own BackToFront batch. Everything else uses a Deferred batch, so
            // draw order decides overlap and the frames drawn last sit over the selectors.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
            terrain.Draw(gameTime, spriteBatch, new Rectangle(0, 0, Window.Width, Window.Height), Options.CurrentBiome);
            spriteBatch.End();
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            spriteBatch.Draw(leftSpot, a, null, thisColor, 0, new Vector2(640, 720), 0.5f, SpriteEffects.None, 0);
            spriteBatch.Draw(rightSpot, b, null, thisColor, 0, new Vector2(640, 720), 0.5f, SpriteEffects.None, 0);
            if (drawRoundText)
            {
            // Fades with the transition: TransitionPosition 0 gives alpha 255, 0.5 gives 127, and
            // 1 gives 0.
            roundText.Draw(spriteBatch, new Color(255, 255, 255, (int)(byte)(255 * (1 - TransitionPosition))));
            }
            foreach (PlayerSelector ps in playerSelectors)
            {
                ps.Draw(spriteBatch, gameTime, 1 - TransitionPosition);
            }
            spriteBatch.Draw(backgroundTexture1, a, null, Color.White, 0, new Vector2(640, 720), 0.5f, SpriteEffects.None, 0);
            spriteBatch.Draw(backgroundTexture2, b, null, Color.White, 0, new Vector2(640, 720), 0.5f, SpriteEffects.None, 0);
            spriteBatch.End();
            // While transitioning, the whole back buffer is darkened by the part of
            // TransitionAlpha still missing.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack((255 - TransitionAlpha), spriteBatch);

            base.Draw(gameTime, spriteBatch);
        }
        /// <summary>
        /// Handle input
        /// </summary>
        public override void HandleInput()
        {
            // All input is ignored while the screen is exiting, except what the base class
            // handles.
            if (!IsExiting)
            {
                foreach (PlayerSelector ps in playerSelectors)
                {
                    ps.HandleInput();
                }
                // F1 with an empty job tree shows a message and returns at once. This skips
                // joining, biome keys, the start check and base.HandleInput for that frame.
                if (InputManager.IsKeyTriggered(Keys.F1) && !Options.IsDemoMode && battleMode == BattleMode.Battle && JobManager.GetAllJobsFromRound(ScreenManager.StartRound).Count <= 0)
                {
                    ScreenManager.AddScreen(new MessageBoxScreen("Job tree is empty", true, false));
                    return;
                }
                // if any new player has joined
                Input newInput;
                if (InputManager.HasJoinedGame(out newInput))
                {
                    if (JobManager.GetAllJobsFromRound(ScreenManager.StartRound).Count <= 0)
                    {
                        ScreenManager.AddScreen(new MessageBoxScreen("Job tree is empty", true, false));
                        return;
                    }
                    PlayerSelector ps = null;
                    int i = 0;
                    // Scans 2 slots in demo mode, 4 in Battle and 1 otherwise. It takes the first
                    // selector that is unjoined or joining and has no state change pending.
                    while (i < (Options.IsDemoMode ? 2 : (battleMode == BattleMode.Battle ? 4 : 1)))
                    {
                        if ((playerSelectors[i].CurrentState == SelectionState.not_playing || playerSelectors[i].CurrentState == SelectionState.join_game) && !playerSelectors[i].HasNextState)
                        {
                            ps = playerSelectors[i];
                            break;
                        }
                        i++;
                    }
                    if (ps != null)
                    {
                        SoundManager.PlaySound(GameSound.Select, true, "Default");
                        // Relies on GamePad1 to GamePad4 being consecutive in the ControllerType
                        // enum. Any other controller gets the input confirmation state.
                        if (newInput.ControllerType >= ControllerType.GamePad1
                             && newInput.ControllerType <= ControllerType.GamePad4)
                        {
                            ps.SetNextState(SelectionState.gamepad_confirm);
                        }
                        else
                        {
                            ps.SetNextState(SelectionState.input_confirm);
                        }
                        ps.Input = newInput;
                        // Marks the controller as mapped, using its ControllerType value as the
                        // index.
                        InputManager.ControllerHasBeenMapped[(int)newInput.ControllerType] = true;
                    }
                }
                if (InputManager.IsActionTriggered(InputAction.ExitGame))
                {
                    // if the user exits it will be assumed that this person doesn't want to be a spactator
                    if (spectatorMode)
                    {
                        spectatorMode = false;
                        spectateText.Text = "";
                    }
                    MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen("Abandon game?", true);
                    confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;
                    ScreenManager.AddScreen(confirmExitMessageBox);
                }
                // Keys 1 to 4 set a fixed biome and key 5 a random one, which also stores Random
                // as the starting biome. Pressing several keys regenerates the terrain once, using
                // the last key checked.
                bool changed = false;
                if (InputManager.IsKeyTriggered(Keys.D1))
                {
                    Options.CurrentBiome = Biome.Wood;
                    Options.StartingBiome = Biome.Wood;
                    changed = true;
                }
                if (InputManager.IsKeyTriggered(Keys.D2))
                {
                    Options.CurrentBiome = Biome.Dune;
                    Options.StartingBiome = Biome.Dune;
                    changed = true;
                }
                if (InputManager.IsKeyTriggered(Keys.D3))
                {
                    Options.CurrentBiome =Biome.Mire;
                    Options.StartingBiome= Biome.Mire;
                    changed = true;
                }
                if (InputManager.IsKeyTriggered(Keys.D4))
                {
                    Options.CurrentBiome = Biome.Ruin;
                    Options.StartingBiome = Biome.Ruin;
                    changed = true;
                }
                if (InputManager.IsKeyTriggered(Keys.D5))
                {
                    var random = new Random();
                    Options.CurrentBiome = (Biome)random.Next(4) + 1;
                    Options.StartingBiome = Biome.Random;
                    changed = true;
                }
                if (changed)
                    terrain.Generate((int)Options.CurrentBiome);
                // A start is tried on Ok, on F1 in non-demo Battle, or when the spectator
                // countdown runs out. TryStartGame's result becomes the static Starting flag read
                // by Update.
                if (!Starting)
                {
                    // if given the "Ok" input and all connected players are ready to play
                    if (InputManager.IsActionTriggered(InputAction.Ok) || 
                        ((InputManager.IsKeyTriggered(Keys.F1) && battleMode == BattleMode.Battle && !Options.IsDemoMode) || (spectatorMode && spectatorTimer <= 0)))
                    {
                        Starting = TryStartGame();
                    }
                }
            }
            base.HandleInput();
        }
        /// <summary>
        /// Event to confirm exiting the game
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ConfirmExitMessageBoxAccepted2(object sender, EventArgs e)
        {
            // Yes runs sendScore and then the exit handler, in subscription order. No goes
            // straight to the exit handler, so both answers leave to the menu.
            var mb = new MessageBoxScreen("Submit score\nto leaderboards?\n", true, true, "Yes", "No");
            mb.Accepted += sendScore;
            mb.Accepted += ConfirmExitMessageBoxAccepted;
            mb.Cancel += ConfirmExitMessageBoxAccepted;
            ScreenManager.AddScreen(mb);
        }

        void sendScore(object sender, EventArgs e)
        {
            SteamScript.SendScore();
        }

        void ConfirmExitMessageBoxAccepted(object sender, EventArgs e)
        {
            // Ranked modes forced the game speed, round, round length and health drop settings in
            // the constructor, so those are put back here before returning to the menu.
            if (battleMode != BattleMode.Battle)
            {
                GameplayOptionsScreen.ChangeGameSpeed();
                GameplayOptionsScreen.ChangeRound();
                GameplayOptionsScreen.ChangeTimer();
                GameplayOptionsScreen.ChangeHealthDrops();
            }
            // Switches the music, clears input mappings, then loads the background and main menu
            // through the loading screen.
            SoundManager.ChangeSong(GameMusic.MainTheme);
            InputManager.Reset();
            LoadingScreen.Load(false, null, new BackgroundScreen(), new MainMenuScreen());
        }
        /// <summary>
        /// Throws a fit depending on how many humans vs cpu's are playing
        /// </summary>
        /// <returns></returns>
        bool TryStartGame()
        {
            // humanCount counts selectors that are unjoined, joining or in a CPU state.
            // notReadyCount counts selectors in waiting. Only selectors with no pending state
            // change are counted.
            int humanCount = 0;
            int notReadyCount = 0;
            foreach (PlayerSelector ps in playerSelectors)
            {
                if ((ps.CurrentState == SelectionState.not_playing || ps.CurrentState == SelectionState.join_game
                    || ps.CurrentState == SelectionState.cpu_playing
                     || ps.CurrentState == SelectionState.computer_round_scoring 
                     || ps.CurrentState == SelectionState.computer_end_game_scoring
                     || ps.CurrentState == SelectionState.computer_end_game_stats)
                     && !ps.HasNextState)
                {
                    humanCount++;
                }
                else if (ps.CurrentState == SelectionState.waiting && !ps.HasNextState)
                {
                    notReadyCount++;
                }
            }

            // Starts only when every selector is in one of those counted states. In Battle, 2
            // waiting plus 2 not_playing gives 4 and proceeds; one selector still choosing leaves
            // 3 and returns false.
            if (humanCount + notReadyCount == (battleMode == BattleMode.Battle ? 4 : 1))
            {
                if (ScreenManager.Is_Last_Round)
                {
                    if (spectatorMode)
                    {
                        // In spectator mode, HumanCount was 0, so every playing slot is cast to
                        // CPUPlayer. The CPUs are saved before ResetGame so a new game can start
                        // with the same line-up.
                        CPUPlayer[] lastCPUPlayers = new CPUPlayer[4];
                        int[] lastTeams = PlayerManager.IsPlaying;
                        for (int i = 0; i < 4;i++)
                        {
                            if (PlayerManager.IsPlaying[i] > 0)
                            {
                                lastCPUPlayers[i] = (CPUPlayer)PlayerManager.playerList[i];
                            }
                        }
                        // The biome is kept across ResetGame, so the new game starts on the same
                        // terrain.
                        var tempBiome = Options.CurrentBiome;
                        ScreenManager.ResetGame();  
                        Options.CurrentBiome = tempBiome;
                        for (int i = 0; i < 4; i++)
                        {
                            if (lastCPUPlayers[i] != null)
                            {
                                // Each CPU is recreated with the same index and difficulty and a
                                // new random seed. Subtracting one turns the stored IsPlaying
                                // value back into the team AddPlayer takes.
                                PlayerManager.AddPlayer(new CPUPlayer(lastCPUPlayers[i].PlayerIndex, ScreenManager.Random.Next(), lastCPUPlayers[i].Difficulty), lastTeams[i] - 1);
                                var p = (CPUPlayer)PlayerManager.Player((PlayerIndex)i);
                                p.Initialize(terrain);
                                p.StartRound(p.Job, p.Ability_Secondary);
                            }
                        }
                        return true;
                    }
                    else if (battleMode == BattleMode.Battle)
                    {
                        MessageBoxScreen endGameMessageBox = new MessageBoxScreen("Return to menu?", true);
                        endGameMessageBox.Accepted += ConfirmExitMessageBoxAccepted;
                        ScreenManager.AddScreen(endGameMessageBox);
                    }
                    else
                    {
                        MessageBoxScreen endGameMessageBox = new MessageBoxScreen("Return to menu?", true);
                        // A ranked game asks about submitting the score only if the leaderboard
                        // was found; otherwise it exits directly.
                        if (SteamScript.FoundLeaderboard)
                        {
                            endGameMessageBox.Accepted += ConfirmExitMessageBoxAccepted2;
                        }
                        else
                        {
                            endGameMessageBox.Accepted += ConfirmExitMessageBoxAccepted;
                        }
                        ScreenManager.AddScreen(endGameMessageBox);
                    }
                    // Returning false keeps Starting false, so the message box alone decides what
                    // happens next.
                    return false;
                }
                // On later rounds, a waiting selector in slot 0 (or any slot in Battle) decides
                // that slot. It either adds a new player or starts the existing one with the
                // chosen job and ability. Any other playing slot is handled as a CPU.
                for (int i = 0; i < 4;i++)
                {
                    if (!ScreenManager.Is_First_Round)
                    {
                        if (i == 0 || battleMode == BattleMode.Battle)
                        {
                            if (playerSelectors[i].CurrentState == SelectionState.waiting)
                            {
                                // A player who joined after round 1 is added as in the first
                                // round, with no second ability.
                                if (PlayerManager.IsPlaying[i] <= 0)
                                {
                                    PlayerManager.AddPlayer(new Player((PlayerIndex)i, playerSelectors[i].Input.ControllerType, ScreenManager.Random.Next()), playerSelectors[i].CurrentTeam);
                                    PlayerManager.Player((PlayerIndex)i).StartRound(playerSelectors[i].CurrentJob, null);
                                    continue;
                                }
                                var ply = PlayerManager.Player((PlayerIndex)i);
                                var job = playerSelectors[i].CurrentJob;
                                var ability = playerSelectors[i].CurrentAbility;
                                ply.StartRound(job, ability);
                                continue;
                            }
                        }
                        if (PlayerManager.IsPlaying[i] > 0)
                        {
                            var cpu = (CPUPlayer)PlayerManager.Player((PlayerIndex)i);
                            if (!ScreenManager.Is_First_Round)
                            {
                                // The CPU re-rolls its job from its current one, picks a new
                                // second ability, and takes its personality from the new job.
                                cpu.SetRandomJob(cpu.Job);
                                cpu.SetRandomSecondAbility();
                                cpu.Personality = cpu.Job.Personality;
                            }
                            cpu.Initialize(terrain);
                            PlayerManager.Player((PlayerIndex)i).StartRound(cpu.Job, cpu.Ability_Secondary);
                        }
                    }
                    else if (i == 0 || battleMode == BattleMode.Battle)
                    {
                        if (playerSelectors[i].CurrentState == SelectionState.waiting)
                        {
                            PlayerManager.AddPlayer(new Player((PlayerIndex)i, playerSelectors[i].Input.ControllerType, ScreenManager.Random.Next()), playerSelectors[i].CurrentTeam);
                            var job = playerSelectors[i].CurrentJob;
                            PlayerManager.Player((PlayerIndex)i).StartRound(job, null);
                        }
                    }
                }
                if (ScreenManager.Is_First_Round)
                {
                    // With four humans ready there is nothing to fill. Otherwise Battle opens the
                    // CPU selection screen, and ranked modes add three Crazy CPUs right away.
                    if (notReadyCount < 4)
                    {
                        switch (battleMode)
                        {
                            case BattleMode.Battle:
                                ScreenManager.AddScreen(new ComputerSelectScreen(notReadyCount, terrain));
                                break;
                            case BattleMode.RankedFFA:
                                for (int i = 1; i < 4; i++)
                                {
                                    // FFA draws a separate unused team for each CPU. RankedTeam
                                    // below draws one team and gives it to all three CPUs.
                                    var team = GetUniqueTeam();
                                    PlayerManager.AddPlayer(new CPUPlayer((PlayerIndex)i, ScreenManager.Random.Next(), Difficulty.Crazy), team - 1);
                                    var p = (CPUPlayer)PlayerManager.Player((PlayerIndex)i);
                                    p.Initialize(terrain);
                                    p.StartRound(p.Job, p.Ability_Secondary);
                                }
                                // Stores the human's IsPlaying value, which is the team plus one,
                                // and the place of the start job, from 1, for the leaderboard
                                // submission.
                                SteamScript.team = PlayerManager.IsPlaying[0];
                                SteamScript.startJob = JobManager.GetAllJobsFromRound(ScreenManager.StartRound).IndexOf(PlayerManager.Player(PlayerIndex.One).Job) + 1;
                                break;
                            case BattleMode.RankedTeam:
                                var t = GetUniqueTeam();
                                for (int i = 1; i < 4; i++)
                                {
                                    PlayerManager.AddPlayer(new CPUPlayer((PlayerIndex)i, ScreenManager.Random.Next(), Difficulty.Crazy), t - 1);
                                    var p = (CPUPlayer)PlayerManager.Player((PlayerIndex)i);
                                    p.Initialize(terrain);
                                    p.StartRound(p.Job, p.Ability_Secondary);
                                }
                                // Same leaderboard data as in FFA: the human's IsPlaying value and
                                // the position of the start job in the round's job list, counted
                                // from 1.
                                SteamScript.team = PlayerManager.IsPlaying[0];
                                SteamScript.startJob = JobManager.GetAllJobsFromRound(ScreenManager.StartRound).IndexOf(PlayerManager.Player(PlayerIndex.One).Job) + 1;
                                break;
                        }
                    }
                }


                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Draws team values from 1 to maxPlayerCount until it finds one that no controller slot
        /// holds in IsPlaying. At least one value must be free for it to return. The result is in
        /// the IsPlaying form, so callers subtract one before AddPlayer.
        /// </summary>
        public int GetUniqueTeam()
        {
            int t;
            bool taken;
            do
            {
                taken = false;
                t = ScreenManager.Random.Next(Constants.maxPlayerCount) + 1;
                for (int i = 0; i < Constants.maxControllerCount;i++)
                {
                    if (t == PlayerManager.IsPlaying[i])
                        taken = true;
                }
            }while(taken);
            return t;
        }
        /// <summary>
        /// Set by TryStartGame through HandleInput, read by Update to push the gameplay screens,
        /// and reset in the constructor.
        /// </summary>
        public static bool Starting = false;
        /// <summary>
        /// Delay the drawing of round text, this prevents it from showing up for 1 frame before sliding in from the left.
        /// </summary>
        public static bool drawRoundText = false;
    }
}
