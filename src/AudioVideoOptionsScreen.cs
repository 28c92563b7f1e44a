/*
 * Builds a menu screen that edits audio volumes and video settings, keeping the chosen values in
 * static fields so they outlive the screen and can be applied through the static Change. Left and
 * Right events from each option widget step an index with wraparound. Volume indexes go straight
 * to SoundManager, while resolution and fullscreen indexes wait until Accept calls Change. The
 * constructor records the current video indexes as the previous ones, and OnCancel restores them
 * before saving. HandleInput maps arrow keys onto a fixed layout of seven menu objects, so adding
 * or reordering objects means updating its hard-coded indexes.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace Grand_Class_Melee
{
    class AudioVideoOptionsScreen : MenuScreen
    {
        MenuObject_option resolution;
        /// <summary>
        /// Resolution index from the last open or confirm, restored by OnCancel; static
        /// initializers run in textual order, so this reads currentResolution before it is assigned
        /// and starts at 0, and the constructor resyncs it.
        /// </summary>
        static int previousResolution = currentResolution;   //Use to check to see if resolution has changed
        /// <summary>
        /// Index into resolutions, 0 to 5; being public and static, it can be set and applied
        /// through Change without a screen instance.
        /// </summary>
        public static int currentResolution = 0;                //Use to get the resolution when the game is being loaded. (x720p)
        /// <summary>
        /// changeResolution parses each entry into width and height, so entries must stay as two
        /// integers separated by spaces or an x.
        /// </summary>
        static string[] resolutions = { "1280 x 720", "1600 x 900", "1920 x 1080", "2560 x 1440", "800 x 450", "1024 x 576" };

        MenuObject_option fullscreen;
        /// <summary>
        /// Fullscreen index from the last open or confirm, restored by OnCancel; index 0 is Off and
        /// 1 is On in fullscreens.
        /// </summary>
        static int previousFullscreen = currentFullscreen;
        public static int currentFullscreen = 0;
        static string[] fullscreens = { "Off", "On"};

        MenuObject_option master;
        /// <summary>
        /// Volume index 0 to 10, which is also the position in masters, whose eleven strings draw a
        /// bar of that many plus signs; the constructor reloads it from SoundManager.
        /// </summary>
        static int currentMasterVolume = SoundManager.MasterVolume;
        static string[] masters = { "          ","+         ","++        ","+++       ","++++      ","+++++     ","++++++    ","+++++++   ","++++++++  ","+++++++++ ","++++++++++" };

        MenuObject_option music;
        /// <summary>
        /// Same 0 to 10 scheme as the master volume, used for music.
        /// </summary>
        static int currentMusicVolume = SoundManager.MusicVolume;
        static string[] musics = { "          ", "+         ", "++        ", "+++       ", "++++      ", "+++++     ", "++++++    ", "+++++++   ", "++++++++  ", "+++++++++ ", "++++++++++" };

        MenuObject_option sound;
        /// <summary>
        /// Same 0 to 10 scheme as the master volume, used for sound effects.
        /// </summary>
        static int currentSoundVolume = SoundManager.SoundVolume;
        static string[] sounds = { "          ", "+         ", "++        ", "+++       ", "++++      ", "+++++     ", "++++++    ", "+++++++   ", "++++++++  ", "+++++++++ ", "++++++++++" };

        MenuObject_button acceptButton;
        MenuObject_button cancelButton;
        MenuText titleText2;

        /// <summary>
        /// Lays out three volume options, two video options and two buttons, wiring each widget's
        /// events to the handlers below; the order of menuObjects fixes the indexes HandleInput
        /// relies on: 0 master, 1 music, 2 sound, 3 resolution, 4 fullscreen, 5 cancel, 6 accept.
        /// </summary>
        public AudioVideoOptionsScreen()
            : base("Audio Options", true)
        {

            buffer = 8;

            Vector2 optionSize = new Vector2(320, 48);
            Vector2 optionPosition = new Vector2(Window.Width / 2, 175);
            
            float scale = Fonts.scale_OptionsMenu;

            // Second heading for the video group, drawn by Draw, since the base receives only the
            // Audio Options name.
            titleText2 = new MenuText(new Vector2(Window.Width / 2, Window.Height / 2 + 40), Fonts.scale_ScreenName, Color.White, "Video Options");

            // Reloaded on every construction because the static initializer read SoundManager only
            // once, and the level may have changed since then.
            currentMasterVolume = SoundManager.MasterVolume;
                master = new MenuObject_option("Master Volume", optionPosition + currentHeight, scale, optionSize, currentMasterVolume, masters);
                master.Left += new EventHandler<EventArgs>(masterLeftSelect);
                master.Right += new EventHandler<EventArgs>(masterRightSelect);
                menuObjects.Add(master);

            currentMusicVolume = SoundManager.MusicVolume;
                music = new MenuObject_option("Music Volume", optionPosition + currentHeight, scale, optionSize, currentMusicVolume, musics);
                music.Left += new EventHandler<EventArgs>(musicLeftSelect);
                music.Right += new EventHandler<EventArgs>(musicRightSelect);
                menuObjects.Add(music);

            currentSoundVolume = SoundManager.SoundVolume;
                sound = new MenuObject_option("Sound Volume", optionPosition + currentHeight, scale, optionSize, currentSoundVolume, sounds);
                sound.Left += new EventHandler<EventArgs>(soundLeftSelect);
                sound.Right += new EventHandler<EventArgs>(soundRightSelect);
                menuObjects.Add(sound);


                // The extra 65 pixels open a gap between the audio group and the video group.
                resolution = new MenuObject_option("Resolution", optionPosition + currentHeight + new Vector2(0,65), scale, optionSize, currentResolution, resolutions);
                resolution.Left += new EventHandler<EventArgs>(resolutionLeftSelect);
                resolution.Right += new EventHandler<EventArgs>(resolutionRightSelect);
                menuObjects.Add(resolution);

                fullscreen = new MenuObject_option("Fullscreen", optionPosition + currentHeight + new Vector2(0, 65), scale, optionSize, currentFullscreen, fullscreens);
                fullscreen.Left += new EventHandler<EventArgs>(fullscreenLeftSelect);
                fullscreen.Right += new EventHandler<EventArgs>(fullscreenRightSelect);
                menuObjects.Add(fullscreen);

                // Accept sits 128 pixels left of centre and Cancel 128 pixels right, matching the
                // Left and Right jumps in HandleInput.
                acceptButton = new MenuObject_button(ButtonStyle.Pinkbrick, new Vector2(Window.Width / 2, Window.Height - 110) + new Vector2(-128, 0), scale, Vector2.Zero, "Accept");
                acceptButton.Confirm += new EventHandler<EventArgs>(accept);

                cancelButton = new MenuObject_button(ButtonStyle.Pinkbrick, new Vector2(Window.Width / 2, Window.Height - 110) + new Vector2(128, 0), scale, Vector2.Zero, "Cancel");
                cancelButton.Confirm += new EventHandler<EventArgs>(OnCancel);
                // Cancel is added before Accept, so Cancel is index 5 and Accept is index 6.
                menuObjects.Add(cancelButton);
                menuObjects.Add(acceptButton);

            //Make the first object selected from the list.
            menuObjects[0].OnSelect();

            //Deselect all the other objects.
            for (int i = 1; i < menuObjects.Count; i++)
            {
                menuObjects[i].OnDeselect();
            }
            // Snapshot the video indexes as they stand on opening, so a later cancel returns to
            // them.
            previousFullscreen = currentFullscreen;
            previousResolution = currentResolution;
        }

        /// <summary>
        /// Rolls back unconfirmed resolution and fullscreen choices, then calls Cloudsaving.Save
        /// before the base cancel; volume changes were already applied live and are kept.
        /// </summary>
        protected override void OnCancel()
        {
            currentFullscreen = previousFullscreen;
            currentResolution = previousResolution;
            Cloudsaving.Save();
            base.OnCancel();
        }

        /// <summary>
        /// Computes a target index from the arrow actions, moves the selection if it differs, then
        /// lets the base process input.
        /// </summary>
        public override void HandleInput()
        {
            int newSelectedIndex = SelectedIndex;

            if (SelectedObject is MenuObject_option)
            {
                MenuObject_option option = (SelectedObject as MenuObject_option);

                if (InputManager.IsActionTriggered(InputAction.Down))
                {
                    newSelectedIndex++;
                    // Down from fullscreen at 4 would land on Cancel at 5; the extra step lands on
                    // Accept instead: 4 becomes 5, then 6.
                    if (newSelectedIndex == 5)
                    {
                        newSelectedIndex++;
                    }
                }
                else if (InputManager.IsActionTriggered(InputAction.Up))
                {
                    newSelectedIndex--;

                }
                else if (InputManager.IsActionTriggered(InputAction.Left))
                {
                    // Left and Right are forwarded to the option widget, so they change its value
                    // rather than the selection.
                    option.OnLeft(true);

                }
                else if (InputManager.IsActionTriggered(InputAction.Right))
                {
                    option.OnRight(true);
                }
            }
            else
            {
                // On either button, Up returns to fullscreen, Left and Right pick Accept or Cancel
                // by their on-screen side, and Down wraps to master.
                if (InputManager.IsActionTriggered(InputAction.Up))
                {
                    newSelectedIndex = 4;
                }
                else if (InputManager.IsActionTriggered(InputAction.Left))
                {
                    newSelectedIndex = 6;
                }
                else if (InputManager.IsActionTriggered(InputAction.Right))
                {
                    newSelectedIndex = 5;
                }
                else if (InputManager.IsActionTriggered(InputAction.Down))
                {
                    newSelectedIndex = 0;
                }
            }

            // Assigning only on a change means the SelectedIndex setter runs only when the
            // selection actually moves.
            if (newSelectedIndex != SelectedIndex)
            {
                SelectedIndex = (newSelectedIndex);
            }
            base.HandleInput();
            
        }
        /// <summary>
        /// Steps the resolution index down with wraparound, 0 going to 5, and updates the widget;
        /// nothing is applied until Accept.
        /// </summary>
        private void resolutionLeftSelect(Object sender, EventArgs e)
        {
            int oldResolution = currentResolution;
            
            currentResolution--;
            if (currentResolution < 0)
            {
                currentResolution = resolutions.Length - 1;
            }
            // The click sound and widget update run only when the index moved.
            if (oldResolution != currentResolution)
            {
                SoundManager.PlaySound(GameSound.Select);
                resolution.SelectLeft(currentResolution);
            }
        }
        /// <summary>
        /// Steps the resolution index up, 5 wrapping to 0; the choice is only stored until Accept.
        /// </summary>
        private void resolutionRightSelect(Object sender, EventArgs e)
        {
            int oldResolution = currentResolution;
            
            
            currentResolution++;
            
            if (currentResolution >= resolutions.Length)
            {
                currentResolution = 0;
            }
            if (oldResolution != currentResolution)
            {
                SoundManager.PlaySound(GameSound.Select);

                resolution.SelectRight(currentResolution);
            }
        }

        private void ChangeMaster()
        {
            //Change the master volume to the specified amount.
            SoundManager.MasterVolume = currentMasterVolume;
        }

        private void ChangeMusic()
        {
            SoundManager.MusicVolume = currentMusicVolume;
        }

        private void ChangeSound()
        {
            SoundManager.SoundVolume = currentSoundVolume;
        }

        /// <summary>
        /// Lowers master volume one step with wraparound, so from silent at 0 it jumps to full at
        /// 10, then applies it to SoundManager right after the widget update.
        /// </summary>
        private void masterLeftSelect(Object sender, EventArgs e)
        {
            int oldMaster = currentMasterVolume;
            currentMasterVolume--;

            if (currentMasterVolume < 0)
            {
                currentMasterVolume = masters.Length - 1;
            }
            if (oldMaster != currentMasterVolume)
            {
                SoundManager.PlaySound(GameSound.Select);
                master.SelectLeft(currentMasterVolume);
                ChangeMaster();
            }
        }
        /// <summary>
        /// Raises master volume one step; from 10 it wraps to 0.
        /// </summary>
        private void masterRightSelect(Object sender, EventArgs e)
        {
            int oldMaster = currentMasterVolume;
            currentMasterVolume++;
            
            if (currentMasterVolume >= masters.Length)
            {
                currentMasterVolume = 0;
            }
            if (oldMaster != currentMasterVolume)
            {
                SoundManager.PlaySound(GameSound.Select);
                master.SelectRight(currentMasterVolume);
                ChangeMaster();
            }
        }

        /// <summary>
        /// Same as the master handler for music: 0 wraps to 10, applied at once.
        /// </summary>
        private void musicLeftSelect(Object sender, EventArgs e)
        {
            int oldMusic = currentMusicVolume;
            
            currentMusicVolume--;
            if (currentMusicVolume < 0)
            {
                currentMusicVolume = musics.Length - 1;
            }
            if (oldMusic != currentMusicVolume)
            {
                SoundManager.PlaySound(GameSound.Select);

                music.SelectLeft(currentMusicVolume);
                ChangeMusic();
            }
        }
        /// <summary>
        /// Raises music volume, 10 wrapping to 0, applied at once.
        /// </summary>
        private void musicRightSelect(Object sender, EventArgs e)
        {
            int oldMusic = currentMusicVolume;
            
            
            currentMusicVolume++;
            if (currentMusicVolume >= musics.Length)
            {
                currentMusicVolume = 0;
            }
            if (oldMusic != currentMusicVolume)
            {
                SoundManager.PlaySound(GameSound.Select);

                music.SelectRight(currentMusicVolume);
                ChangeMusic();
            }
        }

        /// <summary>
        /// Lowers sound volume, 0 wrapping to 10, applied at once.
        /// </summary>
        private void soundLeftSelect(Object sender, EventArgs e)
        {
            int oldSound = currentSoundVolume;
            
            currentSoundVolume--;
            if (currentSoundVolume < 0)
            {
                currentSoundVolume = sounds.Length - 1;
            }
            if (oldSound != currentSoundVolume)
            {
                SoundManager.PlaySound(GameSound.Select);


                sound.SelectLeft(currentSoundVolume);
                ChangeSound();
            }
        }
        /// <summary>
        /// Raises sound volume, 10 wrapping to 0, applied at once.
        /// </summary>
        private void soundRightSelect(Object sender, EventArgs e)
        {
            int oldSound = currentSoundVolume;
            
            
            currentSoundVolume++;
            if (currentSoundVolume >= sounds.Length)
            {
                currentSoundVolume = 0;
            }
            if (oldSound != currentSoundVolume)
            {
                SoundManager.PlaySound(GameSound.Select);


                sound.SelectRight(currentSoundVolume);
                ChangeSound();
            }
        }

        /// <summary>
        /// Accept commits the pending video choices through Change.
        /// </summary>
        private void accept(Object sender, EventArgs e)
        {
            Change();
        }

        /// <summary>
        /// Makes the current video indexes the new rollback point, then applies resolution before
        /// fullscreen; being static, it works without an open screen.
        /// </summary>
        public static void Change()
        {
            previousFullscreen = currentFullscreen;
            previousResolution = currentResolution;
            changeResolution();
            changeFullscreen();
        }

        /// <summary>
        /// Splits the chosen entry on spaces and x, dropping empty pieces: "1920 x 1080" gives
        /// "1920" and "1080", passed as a Point to GrandClassGame.ChangeResolution.
        /// </summary>
        private static void changeResolution()
        {
            char[] delimiterChars = { ' ', 'X', 'x' };
            string text = resolutions[currentResolution];
            string[] resolution = text.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
            GrandClassGame.ChangeResolution(new Point(int.Parse(resolution[0]), int.Parse(resolution[1])));
        }
        /// <summary>
        /// With two entries, stepping either way from 0 or 1 gives the other, so this toggles
        /// fullscreen.
        /// </summary>
        private void fullscreenLeftSelect(Object sender, EventArgs e)
        {
            int oldFullscreen = currentFullscreen;
            
            currentFullscreen--;
            if (currentFullscreen < 0)
            {
                currentFullscreen = fullscreens.Length - 1;
            }
            if (oldFullscreen != currentFullscreen)
            {
                SoundManager.PlaySound(GameSound.Select);

                fullscreen.SelectLeft(currentFullscreen);
            }
        }
        private void fullscreenRightSelect(Object sender, EventArgs e)
        {
            int oldFullscreen = currentFullscreen;
            
            currentFullscreen++;
            
            if (currentFullscreen >= fullscreens.Length)
            {
                currentFullscreen = 0;
            }
            if (oldFullscreen != currentFullscreen)
            {
                SoundManager.PlaySound(GameSound.Select);


                fullscreen.SelectRight(currentFullscreen);
            }

            
        }

        /// <summary>
        /// Index 1, the On entry, means fullscreen.
        /// </summary>
        private static void changeFullscreen()
        {
            GrandClassGame.ChangeFullscreen(currentFullscreen == 1);
        }
        /// <summary>
        /// Draws the extra heading in its own sprite batch, faded by the transition: at
        /// TransitionPosition 0.5 the alpha is 255 times 0.5, which the byte cast truncates to 127,
        /// and at 1 it is 0; the base then draws the rest.
        /// </summary>
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            titleText2.Draw(spriteBatch, new Color(255, 255, 255, (int)(byte)(255 * (1f - TransitionPosition))));
            spriteBatch.End();


            base.Draw(gameTime, spriteBatch);
        }
    }
}
