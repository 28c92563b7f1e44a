/*
 * Builds a menu of gameplay settings, each a left/right option whose selection is kept in a static
 * index so it survives leaving and reopening the screen. Each pair of Left/Right handlers wraps
 * its index around its list, plays the select sound, moves the widget, and calls a Change method
 * that writes the setting into Options or ScreenManager. In demo mode no handlers are attached, so
 * the stored indexes cannot change from this screen. HandleInput moves the selection on Up/Down
 * and forwards Left/Right to the selected option.
 */
using System;
using Microsoft.Xna.Framework;

namespace Grand_Class_Melee
{
    class GameplayOptionsScreen : MenuScreen
    {
        /// <summary>
        /// The static current* fields are shared by every instance, so a new screen opens on the
        /// values chosen last time; in this file, only the Change methods write them into the game
        /// settings.
        /// </summary>
        private static Biome currentBiome = Biome.Random;
        /// <summary>
        /// The handlers use the enum's underlying value as the index into this array and cast the
        /// index back to Biome, so the entries must follow the enum values from 0 upward.
        /// </summary>
        private static String[] biomes = {
                                            "" + Biome.Random,
                                            "" + Biome.Wood,
                                            "" + Biome.Dune,
                                            "" + Biome.Mire,
                                            "" + Biome.Ruin 
                                        };

        private static int currentZoom = 0;

        private static int currentHealthDrops = 0;

        private static int currentHitboxes = 0;

        private static int currentGameSpeed = 0;
        /// <summary>
        /// Index 0 (1.0x) is the default. The list rises to 2.0x and then continues at 0.3x, so
        /// stepping right from 2.0x gives 0.3x and stepping left from 1.0x gives 0.9x.
        /// </summary>
        private static float[] speeds = {
                                            1.0f,
                                            1.1f,
                                            1.2f,
                                            1.3f,
                                            1.4f,
                                            1.5f,
                                            1.6f,
                                            1.7f,
                                            1.8f,
                                            1.9f,
                                            2.0f,
                                            0.3f,
                                            0.4f,
                                            0.5f,
                                            0.6f,
                                            0.7f,
                                            0.8f,
                                            0.9f
                                        };
        /// <summary>
        /// Built entry by entry from speeds, so index i here labels speeds[i]; entry 1, for
        /// example, reads "1.1x".
        /// </summary>
        private static String[] gameSpeeds = {
                                                speeds[0] + "x",
                                                speeds[1] + "x",
                                                speeds[2] + "x",
                                                speeds[3] + "x",
                                                speeds[4] + "x",
                                                speeds[5] + "x",
                                                speeds[6] + "x",
                                                speeds[7] + "x",
                                                speeds[8] + "x",
                                                speeds[9] + "x",
                                                speeds[10] + "x",
                                                speeds[11] + "x",
                                                speeds[12] + "x",
                                                speeds[13] + "x",
                                                speeds[14] + "x",
                                                speeds[15] + "x",
                                                speeds[16] + "x",
                                                speeds[17] + "x"
                                             };

        private static int currentRoundLength = 0;
        /// <summary>
        /// The order must match the cases in ChangeTimer, which maps index 0 to 120000 ms, 1 to
        /// 300000, 2 to -1 for no limit, and 3 to 60000.
        /// </summary>
        private static String[] roundLengths = {
                                                "2:00",
                                                "5:00",
                                                "Unlimited",
                                                "1:00"
                                            };



        /// <summary>
        /// Zero-based round index that wraps within 0 to rounds - 1, that is 0 to 7.
        /// </summary>
        private static int currentRound = 0;
        private static int rounds = 8;

        private MenuObject_option biome;
        private MenuObject_option zoom;
        private MenuObject_option healthDrops;
        private MenuObject_option hitboxes;
        private MenuObject_option gameSpeed;
        private MenuObject_option roundLength;
        private MenuObject_option round;

        public GameplayOptionsScreen()
            : base("Gameplay Options", true)
        {
            buffer = 8;

            int buttonCount = 8;

            Vector2 buttonSize = new Vector2(280, 48);
            // The block is raised from the bottom by the height of buttonCount rows, the gaps
            // between them and 96 more. With 48-pixel rows and buffer 8, that is 384 + 56 + 96 =
            // 536, so a 720-pixel window puts it at Y 184.
            Vector2 center = new Vector2(Window.Width / 2, Window.Height - (buttonSize.Y * buttonCount + buffer * (buttonCount - 1) + 96));
            float fontScale = Fonts.scale_OptionsMenu;

            //Round Length
            roundLength = new MenuObject_option("Round Length", center + currentHeight, fontScale, buttonSize, currentRoundLength, Options.IsDemoMode, roundLengths);
            if (!Options.IsDemoMode)
            {
                roundLength.Left += roundLengthLeftSelect;
                roundLength.Right += roundLengthRightSelect;
            }
            menuObjects.Add(roundLength);

            //Starting Biome
            biome = new MenuObject_option("Start Biome", center + currentHeight, fontScale, buttonSize, (int)currentBiome, Options.IsDemoMode, biomes);
            if (!Options.IsDemoMode)
            {
                biome.Left += biomeLeftSelect;
                biome.Right += biomeRightSelect;
            }
            else
            {
                // In demo mode, the biome row is the only one switched to the dark font.
                biome.Font = Fonts.Font_Dark;
            }
            menuObjects.Add(biome);

            //Starting Round
            round = new MenuObject_option("Start Round", center + currentHeight, fontScale, buttonSize, currentRound, 1, 8, Options.IsDemoMode);
            if (!Options.IsDemoMode)
            {
                round.Left += roundLeftSelect;
                round.Right += roundRightSelect;
            }
            menuObjects.Add(round);

            //Dynamic Camera
            zoom = new MenuObject_option("Dynamic Zoom", center + currentHeight, fontScale, buttonSize, currentZoom, Options.IsDemoMode, new string[] { "On", "Off" });
            if (!Options.IsDemoMode)
            {
                zoom.Left += zoomLeftSelect;
                zoom.Right += zoomRightSelect;
            }
            menuObjects.Add(zoom);

            //Game Speed
            gameSpeed = new MenuObject_option("Game Speed", center + currentHeight, fontScale, buttonSize, currentGameSpeed, Options.IsDemoMode, gameSpeeds);
            if (!Options.IsDemoMode)
            {
                gameSpeed.Left += gameSpeedLeftSelect;
                gameSpeed.Right += gameSpeedRightSelect;
            }
            menuObjects.Add(gameSpeed);

            //Health Drops
            healthDrops = new MenuObject_option("Health Drops", center + currentHeight, fontScale, buttonSize, currentHealthDrops, Options.IsDemoMode, new string[] { "Off", "On" });
            if (!Options.IsDemoMode)
            {
                healthDrops.Left += healthdropsLeftSelect;
                healthDrops.Right += healthdropsRightSelect;
            }
            menuObjects.Add(healthDrops);

            //Draw Hitboxes
            hitboxes = new MenuObject_option("Draw Hitboxes", center + currentHeight, fontScale, buttonSize, currentHitboxes, Options.IsDemoMode, new string[] { "Off", "On" });
            if (!Options.IsDemoMode)
            {
                hitboxes.Left += hitboxesLeftSelect;
                hitboxes.Right += hitboxesRightSelect;
            }
            menuObjects.Add(hitboxes);

            // The Back button sits at a fixed spot 110 pixels above the bottom and uses the base
            // OnCancel handler.
            MenuObject_button button = new MenuObject_button(ButtonStyle.Pinkbrick, new Vector2(Window.Width / 2, Window.Height - 110), fontScale, Vector2.Zero, "Back");
            button.Confirm += OnCancel;
            menuObjects.Add(button);

            // Exactly one object starts highlighted: the first is selected and every later one is
            // explicitly deselected.
            menuObjects[0].OnSelect();

            for (int i = 1; i < menuObjects.Count; i++)
            {
                menuObjects[i].OnDeselect();
            }
        }

        public override void HandleInput()
        {
            int index = SelectedIndex;

            // Up/Down takes precedence over Left/Right within a frame. Left/Right is ignored when
            // the Back button is selected, because it is not an option.
            if (InputManager.IsActionTriggered(InputAction.Down) || InputManager.IsActionTriggered(InputAction.Up))
            {
                if (InputManager.IsActionTriggered(InputAction.Down))
                {
                    index++;
                }
                else if (InputManager.IsActionTriggered(InputAction.Up))
                {
                    index--;
                }
            }
            else if (SelectedObject is MenuObject_option)
            {
                MenuObject_option option = (MenuObject_option)SelectedObject;

                if (InputManager.IsActionTriggered(InputAction.Left))
                {
                    option.OnLeft(true);
                }
                else if (InputManager.IsActionTriggered(InputAction.Right))
                {
                    option.OnRight(true);
                }
            }

            // The setter is called only when the index actually changed.
            if (index != SelectedIndex)
            {
                SelectedIndex = index;
            }

            // The base input handling runs last in every frame, after the selection and option
            // moves above.
            base.HandleInput();
        }

        /// <summary>
        /// Steps back one entry, wrapping from the first to the last, so 2:00 goes to 1:00. The
        /// sound, the widget and the setting are updated only when the index moved, which with four
        /// entries is every press.
        /// </summary>
        private void roundLengthLeftSelect(object sender, EventArgs e)
        {
            int oldSelectIndex = currentRoundLength;
            currentRoundLength--;
            if (currentRoundLength < 0)
            {
                currentRoundLength = roundLengths.Length - 1;
            }

            if (oldSelectIndex != currentRoundLength)
            {
                SoundManager.PlaySound(GameSound.Select, true);
                roundLength.SelectLeft(currentRoundLength);

                ChangeTimer();
            }
        }

        /// <summary>
        /// Public and static so the stored choice can be applied to Options without opening this
        /// screen. An index outside 0 to 3 leaves value at 0.
        /// </summary>
        public static void ChangeTimer()
        {
            int value = 0;
            switch (currentRoundLength)
            {
                case 0:
                    value = 120000;
                    break;
                case 1:
                    value = 5 * 60000;
                    break;
                case 2:
                    value = -1;
                    break;
                case 3:
                    value = 60000;
                    break;
            }

            Options.RoundLength = value;
        }

        /// <summary>
        /// Mirror of roundLengthLeftSelect, wrapping from 1:00, the last entry, back to 2:00.
        /// </summary>
        private void roundLengthRightSelect(object sender, EventArgs e)
        {
            int oldSelectIndex = currentRoundLength;
            currentRoundLength++;
            if (currentRoundLength >= roundLengths.Length)
            {
                currentRoundLength = 0;
            }

            if (oldSelectIndex != currentRoundLength)
            {
                SoundManager.PlaySound(GameSound.Select, true);
                roundLength.SelectRight(currentRoundLength);

                ChangeTimer();
            }
        }

        /// <summary>
        /// The enum value itself is decremented; anything below 0 wraps to the last entry in
        /// biomes.
        /// </summary>
        private void biomeLeftSelect(object sender, EventArgs e)
        {
            int oldSelectIndex = (int)currentBiome;
            currentBiome--;
            if ((int)currentBiome < 0)
            {
                currentBiome = (Biome)(biomes.Length - 1);
            }

            if (oldSelectIndex != (int)currentBiome)
            {
                SoundManager.PlaySound(GameSound.Select, true);
                biome.SelectLeft((int)currentBiome);

                ChangeBiome();
            }
        }

        private void ChangeBiome()
        {
            // Random is written as a value of its own, like any other biome.
            Options.StartingBiome = currentBiome;
        }

        /// <summary>
        /// Stepping past the last biome wraps back to enum value 0, which is the first entry in
        /// biomes.
        /// </summary>
        private void biomeRightSelect(object sender, EventArgs e)
        {
            int oldSelectIndex = (int)currentBiome;
            currentBiome++;
            if ((int)currentBiome >= biomes.Length)
            {
                currentBiome = 0;
            }

            if (oldSelectIndex != (int)currentBiome)
            {
                SoundManager.PlaySound(GameSound.Select, true);
                biome.SelectRight((int)currentBiome);

                ChangeBiome();
            }
        }

        /// <summary>
        /// Two-entry toggle: stepping either way from 0 or 1 gives the other value, so each press
        /// flips the setting.
        /// </summary>
        private void healthdropsLeftSelect(object sender, EventArgs e)
        {
            int oldSelection = currentHealthDrops;
            currentHealthDrops--;
            if (currentHealthDrops < 0)
            {
                currentHealthDrops = 1;
            }

            if (oldSelection != currentHealthDrops)
            {
                SoundManager.PlaySound(GameSound.Select, true);
                healthDrops.SelectLeft(currentHealthDrops);
                ChangeHealthDrops();
            }
        }

        private void healthdropsRightSelect(object sender, EventArgs e)
        {
            int oldSelection = currentHealthDrops;
            currentHealthDrops++;
            if (currentHealthDrops >= 2)
            {
                currentHealthDrops = 0;
            }

            if (oldSelection != currentHealthDrops)
            {
                SoundManager.PlaySound(GameSound.Select, true);
                healthDrops.SelectRight(currentHealthDrops);
                ChangeHealthDrops();
            }
        }

        /// <summary>
        /// Same toggle as health drops, but for this option index 0 means On.
        /// </summary>
        private void zoomLeftSelect(object sender, EventArgs e)
        {
            int oldSelection = currentZoom;
            currentZoom--;
            if (currentZoom < 0)
            {
                currentZoom = 1;
            }

            if (oldSelection != currentZoom)
            {
                SoundManager.PlaySound(GameSound.Select, true);
                zoom.SelectLeft(currentZoom);
                ChangeZoom();
            }
        }

        private void zoomRightSelect(object sender, EventArgs e)
        {
            int oldSelection = currentZoom;
            currentZoom++;
            if (currentZoom >= 2)
            {
                currentZoom = 0;
            }

            if (oldSelection != currentZoom)
            {
                SoundManager.PlaySound(GameSound.Select, true);
                zoom.SelectRight(currentZoom);
                ChangeZoom();
            }
        }

        /// <summary>
        /// Wraps across all 18 speeds, so from index 0 (1.0x) a left press lands on 17 (0.9x).
        /// </summary>
        private void gameSpeedLeftSelect(object sender, EventArgs e)
        {
            int oldSelection = currentGameSpeed;
            currentGameSpeed--;
            if (currentGameSpeed < 0)
            {
                currentGameSpeed = gameSpeeds.Length - 1;
            }

            if (oldSelection != currentGameSpeed)
            {
                SoundManager.PlaySound(GameSound.Select, true);
                gameSpeed.SelectLeft(currentGameSpeed);
                ChangeGameSpeed();
            }
        }

        private void gameSpeedRightSelect(object sender, EventArgs e)
        {
            int oldSelection = currentGameSpeed;
            currentGameSpeed++;
            if (currentGameSpeed >= gameSpeeds.Length)
            {
                currentGameSpeed = 0;
            }

            if (oldSelection != currentGameSpeed)
            {
                SoundManager.PlaySound(GameSound.Select, true);
                gameSpeed.SelectRight(currentGameSpeed);
                ChangeGameSpeed();
            }
        }

        private void hitboxesLeftSelect(object sender, EventArgs e)
        {
            int oldSelection = currentHitboxes;
            currentHitboxes--;
            if (currentHitboxes < 0)
            {
                currentHitboxes = 1;
            }

            if (oldSelection != currentHitboxes)
            {
                SoundManager.PlaySound(GameSound.Select, true);
                hitboxes.SelectLeft(currentHitboxes);
                ChangeHitboxes();
            }
        }

        private void hitboxesRightSelect(object sender, EventArgs e)
        {
            int oldSelection = currentHitboxes;
            currentHitboxes++;
            if (currentHitboxes >= 2)
            {
                currentHitboxes = 0;
            }

            if (oldSelection != currentHitboxes)
            {
                SoundManager.PlaySound(GameSound.Select, true);
                hitboxes.SelectRight(currentHitboxes);
                ChangeHitboxes();
            }
        }

        /// <summary>
        /// Wraps from round index 0 to 7; roundRightSelect wraps from 7 back to 0.
        /// </summary>
        private void roundLeftSelect(object sender, EventArgs e)
        {
            int oldSelection = currentRound;
            currentRound--;
            if (currentRound < 0)
            {
                currentRound = rounds - 1;
            }

            if (oldSelection != currentRound)
            {
                SoundManager.PlaySound(GameSound.Select, true);
                round.SelectLeft(currentRound);
                ChangeRound();
            }
        }

        private void roundRightSelect(object sender, EventArgs e)
        {
            int oldSelection = currentRound;
            currentRound++;
            if (currentRound >= rounds)
            {
                currentRound = 0;
            }

            if (oldSelection != currentRound)
            {
                SoundManager.PlaySound(GameSound.Select, true);
                round.SelectRight(currentRound);
                ChangeRound();
            }
        }

        public static void ChangeRound()
        {
            // Both the current and the starting round receive the same zero-based index.
            ScreenManager.Round = ScreenManager.StartRound = currentRound;
        }

        public static void ChangeHealthDrops()
        {
            // Index 1 ("On") turns health drops on.
            bool setting = currentHealthDrops == 1;
            Options.HealthDrops = setting;
        }

        private void ChangeZoom()
        {
            // For this option, index 0 is "On".
            bool setting = currentZoom == 0;
            ScreenManager.DynamicZoom = setting;
        }

        private void ChangeHitboxes()
        {
            bool setting = currentHitboxes == 1;
            // Index 1 ("On") turns hitbox drawing on.
            ScreenManager.DrawHitboxes = setting;
        }

        public static void ChangeGameSpeed()
        {
            // Looks up the multiplier by the stored index; index 3, for example, gives 1.3.
            Options.GameSpeed = speeds[currentGameSpeed];
        }
    }
}
