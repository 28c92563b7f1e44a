/*
 * Shows a job tree as a menu of selectable job boxes joined by connector lines. LoadContent asks
 * JobManager for the jobs grouped by round and places one colored MenuObject_classtree per job,
 * with the round setting its height and its index setting its horizontal slot. It then links every
 * job to its next jobs with pairs of Line objects. HandleInput moves a selection point whose Y is
 * a round key and whose X is an index within that round, so LoadContent must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Grand_Class_Melee
{
    internal class ClassTreeScreen : MenuScreen
    {
        private String treeName;
        /// <summary>
        /// Jobs keyed by round, filled in LoadContent; HandleInput treats its Count as one past the
        /// highest round.
        /// </summary>
        private Dictionary<int, List<Job>> jobsPerRound;

        /// <summary>
        /// The one tree to show, or null for "Current", the active trees together.
        /// </summary>
        private String WalkedTree
        {
            get { return treeName == "Current" ? null : treeName; }
        }
        private List<Line> lines = new List<Line>();
        /// <summary>
        /// Menu objects grouped under the same round keys as jobsPerRound, in job order;
        /// currentSelection indexes into this.
        /// </summary>
        private Dictionary<int, List<MenuObject_classtree>> m_roundObjects = new Dictionary<int, List<MenuObject_classtree>>();
        /// <summary>
        /// X is the index within a round and Y is the round key; it starts at the first job of
        /// round 0.
        /// </summary>
        private Point currentSelection = Point.Zero;

        /// <summary>
        /// Name of the job under currentSelection, or an empty string when the round or index is
        /// out of range.
        /// </summary>
        private String SelectedJob
        {
            get
            {
                if (m_roundObjects.ContainsKey(currentSelection.Y))
                {
                    List<MenuObject_classtree> menus = m_roundObjects[currentSelection.Y];
                    if (currentSelection.X >= 0 && currentSelection.X < menus.Count)
                    {
                        return menus[currentSelection.X].JobName;
                    }
                }
                return "";
            }
        }

        private Texture2D blank;

        public ClassTreeScreen(String _treeName)
            : base("Class Tree", true)
        {
            treeName = _treeName;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            m_roundObjects = new Dictionary<int, List<MenuObject_classtree>>();
            Dictionary<String, List<Vector2>> jobPositions = new Dictionary<String, List<Vector2>>();
            List<Job> jobs = new List<Job>();
            jobsPerRound = JobManager.CalculateJobsPerRound(WalkedTree);

            //Create the menu objects
            foreach (KeyValuePair<int, List<Job>> pair in jobsPerRound)
            {
                List<Job> roundJobs = pair.Value;
                // Horizontal slot in tenths of the usable width. It is not reset per job, so each
                // job adds 1 plus any layout shift on top of the previous job's value.
                float placer = 0;
                int count = roundJobs.Count;
                for (int i = 0; i < roundJobs.Count; i++)
                {
                    placer += 1;
                    //init
                    Job j = roundJobs[i];
                    jobs.Add(j);
                    String shortJobName = j.Name;

                    // Names longer than 8 characters shrink in proportion: a 12-character name
                    // gets 0.16 * 8 / 12, about 0.107.
                    float fontScale = 0.16f;
                    if (shortJobName.Length > 8)
                    {
                        fontScale *= 8f / shortJobName.Length;
                    }

                    //adjust placer
                    switch (count)
                    {
                        // For 4 to 7 jobs the shifts center the row on slot 5.5: 4 jobs land at 2,
                        // 5, 6, 9; 5 at 2, 4, 5.5, 7, 9; 6 at 1, 3, 5, 6, 8, 10; 7 at 2, 3, 4.5,
                        // 5.5, 6.5, 8, 9.
                        case 4:
                            placer += 1f;   // = current pos +1
                            if (i == 1) placer += 1;
                            if (i == 2) placer -= 1;
                            if (i == 3) placer += 1;
                            break;
                        case 5:
                            if (i == 0) placer += 1;
                            if (i == 1) placer += 1;
                            if (i == 2) placer += 0.5f;
                            if (i == 3) placer += 0.5f;
                            if (i == 4) placer += 1;
                            break;
                        case 6:
                            if (i == 1) placer += 1;
                            if (i == 2) placer += 1;
                            if (i == 4) placer += 1;
                            if (i == 5) placer += 1;
                            break;
                        case 7:
                            if (i == 0) placer += 1;
                            if (i == 2) placer += 0.5f;
                            if (i == 5) placer += 0.5f;
                            break;
                    }
                    // Past 10 jobs the unit step becomes 10 / count, so job i sits at (i + 1) * 10
                    // / count; with 20 jobs the slots are 0.5, 1, up to 10.
                    if (count > 10)
                    {
                        placer -= 1f;
                        placer += 10 / ((float)count);
                    }

                    // Round 0 sits at Window.Height - 100, and each later round rises by
                    // (Window.Height - 200) / rounds; with a height of 720 and 4 rounds, round 0
                    // is at 620 and round 3 is at 230.
                    Vector2 objPos = new Vector2((Window.Width - 116) / 10 * placer, 50 + Window.Height - (Window.Height - 200) / jobsPerRound.Count * pair.Key - 150);
                    MenuObject_classtree menu = new MenuObject_classtree(
                        objPos,
                        fontScale,
                        new Vector2(80, 32),
                        j.Name);

                    //color
                    Color c = Color.White;
                    // The color follows the whole part of the slot, so 5.5 takes the slot-5 color;
                    // a slot outside 0 to 10 keeps white.
                    switch ((int)placer)
                    {
                        case 0: c = new Color(105, 67, 27); break;
                        case 1: c = new Color(78, 67, 27); break;
                        case 2: c = new Color(70, 78, 27); break;
                        case 3: c = new Color(39, 78, 27); break;
                        case 4: c = new Color(27, 78, 52); break;
                        case 5: c = new Color(27, 78, 68); break;
                        case 6: c = new Color(23, 74, 91); break;
                        case 7: c = new Color(14, 60, 105); break;

                        case 8: c = new Color(48, 37, 107); break;
                        case 9: c = new Color(67, 54, 96); break;
                        case 10: c = new Color(83, 54, 83); break;
                    }

                    // The largest table channel is 107, so doubling stays within a byte: (105, 67,
                    // 27) becomes (210, 134, 54).
                    c.R *= 2; c.G *= 2; c.B *= 2;
                    menu.MenuColor = c;

                    //save to dict
                    if (!m_roundObjects.ContainsKey(pair.Key)) m_roundObjects.Add(pair.Key, new List<MenuObject_classtree>());
                    m_roundObjects[pair.Key].Add(menu);

                    //save to pos
                    if (!jobPositions.ContainsKey(j.Name)) jobPositions.Add(j.Name, new List<Vector2>());
                    jobPositions[j.Name].Add(objPos);
                }
            }

            //Create the lines
            foreach (Job j in jobs)
            {
                // A link is drawn only when the next job resolves in the walked tree and both jobs
                // were placed.
                foreach (Job nextJobs in JobManager.GetNextJobs(j.Name, WalkedTree))
                {
                    Job nextJob;
                    if (JobManager.GetJob(nextJobs.Name, WalkedTree, out nextJob) && jobPositions.ContainsKey(j.Name) && jobPositions.ContainsKey(nextJob.Name))
                    {
                        // Each link is a 3-pixel line at alpha 200 plus a 6-pixel line at alpha 50
                        // on the same path, from 16 above the source to 16 below the target, half
                        // the 32 given as the box height.
                        lines.Add(new Line(jobPositions[j.Name][0] - new Vector2(0, 16), jobPositions[nextJob.Name][jobPositions[nextJob.Name].Count - 1] + new Vector2(0, 16), new Color(255, 255, 255, 200), 3));
                        lines.Add(new Line(jobPositions[j.Name][0] - new Vector2(0, 16), jobPositions[nextJob.Name][jobPositions[nextJob.Name].Count - 1] + new Vector2(0, 16), new Color(255, 255, 255, 50), 6));
                    }
                }
            }

            // Adding rounds by index 0 to Count - 1 expects consecutive round keys from 0, each
            // holding at least one job.
            for (int i = 0; i < jobsPerRound.Count; i++)
            {
                menuObjects.AddRange(m_roundObjects[i]);
            }

            foreach (MenuObject_button menuButton in menuObjects)
            {
                menuButton.Enabled = true;
            }
            // Highlights round 0's first job, matching the initial selection of (0, 0).
            if (menuObjects.Count > 0)
            {
                menuObjects[0].OnSelect();
            }


            TextureManager.GetTexture(MenuTexture.blank, out blank);
        }

        /// <summary>
        /// Processes the player's input.
        /// </summary>
        public override void HandleInput()
        {
            // Exiting does not return early, so the rest of this frame's input is still read.
            if (InputManager.IsActionTriggered(InputAction.Cancel) || InputManager.IsActionTriggered(InputAction.ExitGame))
            {
                ExitScreen();
            }

            Point lastSelection = currentSelection;

            // With no round at the current Y there is nothing to navigate.
            if (!m_roundObjects.ContainsKey(lastSelection.Y))
            {
                base.HandleInput();
                return;
            }

            // Up goes to the next round key, drawn higher on screen, clamped to the last round.
            if (InputManager.IsActionTriggered(InputAction.Up))
            {
                currentSelection.Y = Math.Min(currentSelection.Y + 1, jobsPerRound.Count - 1);
                // X keeps its relative place between rounds of different sizes: (int)((lastX + 1)
                // / oldCount * newCount) - 1, clamped. From index 2 of 3 into a round of 6 this
                // gives 5; from index 0 it gives 1.
                currentSelection.X = Math.Min(Math.Max((int)(((float)(lastSelection.X + 1) / (float)m_roundObjects[lastSelection.Y].Count) * m_roundObjects[currentSelection.Y].Count) - 1, 0), m_roundObjects[currentSelection.Y].Count - 1);
            }
            if (InputManager.IsActionTriggered(InputAction.Down))
            {
                currentSelection.Y = Math.Max(currentSelection.Y - 1, 0);
                currentSelection.X = Math.Min(Math.Max((int)(((float)(lastSelection.X + 1) / (float)m_roundObjects[lastSelection.Y].Count) * m_roundObjects[currentSelection.Y].Count) - 1, 0), m_roundObjects[currentSelection.Y].Count - 1);
            }
            if (InputManager.IsActionTriggered(InputAction.Left))
            {
                currentSelection.X = Math.Max(currentSelection.X - 1, 0);
            }
            if (InputManager.IsActionTriggered(InputAction.Right))
            {
                currentSelection.X = Math.Min(currentSelection.X + 1, m_roundObjects[currentSelection.Y].Count - 1);
            }
            if (lastSelection != currentSelection)
            {
                SelectedObject = m_roundObjects[currentSelection.Y][currentSelection.X];
            }

            Job job;
            // The lookup uses the overload without a tree; the box receives the job's name and the
            // selected object's color.
            if (InputManager.IsActionTriggered(InputAction.Ok) && JobManager.GetJob(SelectedJob, out job))
            {
                String jobText = "         \n\n\n\n\n\n\n\n";
                if (SelectedObject != null)
                {
                    ScreenManager.AddScreen(new MessageBoxScreen(
                       jobText, true, false, job.Name, SelectedObject.MenuColor));
                }
            }

            base.HandleInput();
        }
        /// <summary>
        /// Lines are drawn before base.Draw, so the menu draws over them. 1 - TransitionPosition
        /// makes them fully visible at 0 and invisible at 1.
        /// </summary>
        public override void Draw(Microsoft.Xna.Framework.GameTime gameTime, Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            foreach(Line l in lines){
                l.Draw(spriteBatch, 1f - TransitionPosition);
            }
            spriteBatch.End();
            base.Draw(gameTime, spriteBatch);
        }
    }

    /// <summary>
    /// A segment drawn as the blank texture stretched over a rectangle that has the segment's
    /// length and the given width, rotated from point1 toward point2.
    /// </summary>
    public class Line
    {
        private Texture2D blank;
        private Rectangle drawRectangle;
        private float rotation;
        private Color color;
        private Vector2 origin;

        public Line(Vector2 point1, Vector2 point2, Color color, int width)
        {
            this.color = color;

            TextureManager.GetTexture(MenuTexture.blank, out blank);

            // The rectangle is anchored at point1 and made 2 pixels longer than the distance
            // between the points.
            drawRectangle = new Rectangle((int)point1.X, (int)point1.Y, (int)(point2 - point1).Length() + 2, width);

            // Acos against -UnitX gives the angle of point2 - point1 from +X, but only between 0
            // and pi. Upward segments are mirrored to 2pi minus that angle: from (0,100) to (0,0),
            // pi/2 becomes 3pi/2.
            rotation = (float)Math.Acos((double)Vector2.Dot(Vector2.Normalize(point1 - point2), -Vector2.UnitX));
            if (point1.Y > point2.Y)
            {
                rotation = ((float)Math.PI * 2.0f) - rotation;
            }

            // This is integer division: width 3 gives 0 and width 6 gives 1.
            origin = new Vector2(0, width/4);
        }

        /// <summary>
        /// Replaces the stored alpha outright.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, byte transitionAlpha)
        {
            Color drawColor = color;
            drawColor.A = transitionAlpha;
            spriteBatch.Draw(
                texture: blank,
                destinationRectangle: drawRectangle,
                sourceRectangle: null,
                color: drawColor,
                rotation: rotation,
                origin: origin,
                effects: SpriteEffects.None,
                layerDepth: 0.5f);
        }
        /// <summary>
        /// Scales the stored alpha instead: 200 at a position of 0.5 draws at 100.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, float transitionPosition)
        {
            Color drawColor = color;
            drawColor.A = (byte)(color.A * transitionPosition);
            spriteBatch.Draw(
                texture: blank,
                destinationRectangle: drawRectangle,
                sourceRectangle: null,
                color: drawColor,
                rotation: rotation,
                origin: origin,
                effects: SpriteEffects.None,
                layerDepth: 0.5f);
        }
    }
}
