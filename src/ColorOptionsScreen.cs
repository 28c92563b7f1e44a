/*
 * Lets the player tune red, green and blue values with three option rows and previews the mix on a
 * job sprite. The constructor lays out the rows, wires each row's Left and Right events to a
 * handler pair, and adds a Back button and the preview. HandleInput moves the selection with Up
 * and Down and forwards Left and Right to the selected option row, whose events land in the
 * handlers. Each handler steps its static channel by 8, wraps it, updates its row and recolours
 * the preview through ChangeColor.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace Grand_Class_Melee
{
    internal class ColorOptionsScreen : MenuScreen
    {
        /// <summary>
        /// The channels are static, so the chosen colour persists across instances of this screen;
        /// each starts at 255.
        /// </summary>
        private static byte currentRed = 255;
        private static byte currentGreen = 255;
        private static byte currentBlue = 255;
        private MenuObject_job job;
        private MenuObject_option red, green, blue;

        public ColorOptionsScreen()
            : base("Color Options", true)
        {
            buffer = 8;

            int numItems = 4;
            Vector2 SetSize = new Vector2(260.0f, 48.0f);
            // With four rows of height 48 and a buffer of 8, the block takes 48*4 + 8*3 = 216
            // pixels plus a 96-pixel margin, so the rows start at Window.Height - 312.
            Vector2 objectPos = new Vector2(Window.Width / 2, Window.Height - (SetSize.Y * numItems + buffer * (numItems - 1) + 96));
            float height = Fonts.scale_OptionsMenu;

            // Indexing element 0 throws if the start round yields no jobs.
            List<Job> availableJob = JobManager.GetAllJobsFromRound(ScreenManager.StartRound);

            job = new MenuObject_job(availableJob[0], new Point(128, 128),
                new Vector2(Window.Width / 2, Window.Height / 2), new Animation[] { new Animation("Idle") });

            // Each row starts at its channel's current static value within the range 0 to 255.
            red = new MenuObject_option("Red", objectPos + currentHeight, height, SetSize, currentRed, 0, 255);
            red.Left += new System.EventHandler<System.EventArgs>(RLeft);
            red.Right += new System.EventHandler<System.EventArgs>(RRight);
            menuObjects.Add(red);

            green = new MenuObject_option("Green", objectPos + currentHeight, height, SetSize, currentGreen, 0, 255);
            green.Left += new System.EventHandler<System.EventArgs>(GLeft);
            green.Right += new System.EventHandler<System.EventArgs>(GRight);
            menuObjects.Add(green);

            blue = new MenuObject_option("Blue", objectPos + currentHeight, height, SetSize, currentBlue, 0, 255);
            blue.Left += new System.EventHandler<System.EventArgs>(BLeft);
            blue.Right += new System.EventHandler<System.EventArgs>(BRight);
            menuObjects.Add(blue);

            // Run once here so the preview shows the stored colour before any input arrives.
            ChangeColor();

            MenuObject_button back = new MenuObject_button(ButtonStyle.Pinkbrick, new Vector2(Window.Width / 2, Window.Height - 110), height, Vector2.Zero, new string[] { "Back" });
            back.Confirm += new System.EventHandler<System.EventArgs>(OnCancel);
            menuObjects.Add(back);
            
            // The order in menuObjects is red, green, blue, Back, then the job preview, so index 0
            // is red and the preview is last.
            menuObjects.Add(job);

            // Red starts selected; the loop deselects indices 1 to Count - 2, which leaves the job
            // preview at the end untouched.
            menuObjects[0].OnSelect();
            for (int i = 1; i < menuObjects.Count - 1; i++)
            {
                menuObjects[i].OnDeselect();
            }
        }

        public override void HandleInput()
        {
            int oldIndex = SelectedIndex;

            // Up and Down only adjust a local index; Left and Right are read only when neither
            // vertical action fired and the selection is an option row.
            if (InputManager.IsActionTriggered(InputAction.Down))
                oldIndex += 1;
            else if (InputManager.IsActionTriggered(InputAction.Up))
                oldIndex -= 1;
            else if (SelectedObject is MenuObject_option)
            {
                MenuObject_option option = (MenuObject_option)SelectedObject;
                if (InputManager.IsActionTriggered(InputAction.Left))
                    option.OnLeft(true);
                else if (InputManager.IsActionTriggered(InputAction.Right))
                    option.OnRight(true);
            }

            // SelectedIndex is written only when an Up or Down press changed it.
            if (oldIndex != SelectedIndex)
                SelectedIndex = oldIndex;

            base.HandleInput();
        }

        /// <summary>
        /// Steps red down by 8; for example 3 - 8 wraps the byte to 251, which is greater than 3,
        /// so red is set to 255 and Left at the low end jumps to full red.
        /// </summary>
        private void RLeft(object sender, System.EventArgs e)
        {
            int oldRed = currentRed;
            currentRed -= 8;
            // The byte wraps past 0 or 255, which is seen as a step the wrong way.
            if (currentRed > oldRed)
                currentRed = 255;
            // Sound, row update and recolour run only when the value actually moved.
            if (oldRed != currentRed)
            {
                SoundManager.PlaySound(GameSound.Select, true, "Default");
                red.SelectLeft(currentRed);
                ChangeColor();
            }
        }

        /// <summary>
        /// Steps red up by 8; 250 + 8 wraps to 2, which is less than 250, so red resets to 0 and
        /// Right at the top cycles back to no red.
        /// </summary>
        private void RRight(object sender, System.EventArgs e)
        {
            int oldRed = currentRed;
            currentRed += 8;
            if (currentRed < oldRed)
                currentRed = 0;
            if (oldRed != currentRed)
            {
                SoundManager.PlaySound(GameSound.Select, true, "Default");
                red.SelectRight(currentRed);
                ChangeColor();
            }
        }

        /// <summary>
        /// Same stepping and wrap to 255 as RLeft, applied to green.
        /// </summary>
        private void GLeft(object sender, System.EventArgs e)
        {
            int oldGreen = currentGreen;
            currentGreen -= 8;
            if (currentGreen > oldGreen)
                currentGreen = 255;
            if (oldGreen != currentGreen)
            {
                SoundManager.PlaySound(GameSound.Select, true, "Default");
                green.SelectLeft(currentGreen);
                ChangeColor();
            }
        }

        /// <summary>
        /// Same stepping and wrap to 0 as RRight, applied to green.
        /// </summary>
        private void GRight(object sender, System.EventArgs e)
        {
            int oldGreen = currentGreen;
            currentGreen += 8;
            if (currentGreen < oldGreen)
                currentGreen = 0;
            if (oldGreen != currentGreen)
            {
                SoundManager.PlaySound(GameSound.Select, true, "Default");
                green.SelectRight(currentGreen);
                ChangeColor();
            }
        }

        /// <summary>
        /// Same stepping and wrap to 255 as RLeft, applied to blue.
        /// </summary>
        private void BLeft(object sender, System.EventArgs e)
        {
            int oldBlue = currentBlue;
            currentBlue -= 8;
            if (currentBlue > oldBlue)
                currentBlue = 255;
            if (oldBlue != currentBlue)
            {
                SoundManager.PlaySound(GameSound.Select, true, "Default");
                blue.SelectLeft(currentBlue);
                ChangeColor();
            }
        }

        /// <summary>
        /// Same stepping and wrap to 0 as RRight, applied to blue.
        /// </summary>
        private void BRight(object sender, System.EventArgs e)
        {
            int oldBlue = currentBlue;
            currentBlue += 8;
            if (currentBlue < oldBlue)
                currentBlue = 0;
            if (oldBlue != currentBlue)
            {
                SoundManager.PlaySound(GameSound.Select, true, "Default");
                blue.SelectRight(currentBlue);
                ChangeColor();
            }
        }

        /// <summary>
        /// Combines the three static channels into an opaque colour and pushes it to the preview's
        /// MenuColor.
        /// </summary>
        private void ChangeColor()
        {
            job.MenuColor = new Color(currentRed, currentGreen, currentBlue);
        }
    }
}
