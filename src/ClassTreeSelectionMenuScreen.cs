/*
 * Shows a menu for browsing and toggling job trees. Item 0 is a "Current Tree" button. It is
 * followed by one On/Off option per entry in JobManager.AllJobTrees, then a Workshop button when
 * Steam is initialized, and a Back button last. The tree options form a scrolling window over the
 * inclusive tree indices top..bottom. Update hides trees outside that window and places the
 * visible ones into the stored slot positions. HandleInput shifts the window when the selection
 * crosses its edges. Left and right flip a static per-name value and pass it to
 * JobManager.SetTreeActive. Confirming opens a ClassTreeScreen, and cancelling saves through
 * Cloudsaving before leaving.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Grand_Class_Melee
{
    class ClassTreeSelectionMenuScreen : MenuScreen
    {
        #region Data members

        /// <summary>
        /// Static and keyed by tree name, so toggles persist when this screen is rebuilt. Values
        /// are 0 or 1. Value 0 is sent to SetTreeActive as active, and it is also the value given
        /// to names seen for the first time.
        /// </summary>
        private static Dictionary<string, int> isTreeOn = new Dictionary<string, int>();
        /// <summary>
        /// One slot position per tree, in build order. Update puts the visible tree i at slot i -
        /// top, so the first visible tree always sits in the first slot.
        /// </summary>
        List<Vector2> positions = new List<Vector2>();
        /// <summary>
        /// top and bottom index into trees, not menuObjects, and both ends are inclusive.
        /// </summary>
        private int top;
        private int bottom;
        List<MenuObject_option> trees;

        #endregion

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public ClassTreeSelectionMenuScreen() : base("Class Tree", true)
        {
            positions = new List<Vector2>();
            trees = new List<MenuObject_option>();
            buffer = 8;
            
            Vector2 nonTreeSize = new Vector2(280, 48);
            
            Vector2 SelectionPanelOrigin = new Vector2(Window.Width / 2, 190);
            
            float scale = Fonts.scale_OptionsMenu;

            // button for default tree
            MenuObject_button defaultOption = new MenuObject_button(ButtonStyle.Blueframe, SelectionPanelOrigin + currentHeight, scale, nonTreeSize, "Current Tree");
            // Menu index 0 is reserved for this button, which is why the tree handlers subtract 1
            // from SelectedIndex.
            defaultOption.Confirm += DefaultTreeConfirm;
            menuObjects.Add(defaultOption);

            // Calculate bottom and top indexes for tree menu
            top = 0;
            // The visible window holds four trees (indices 0..3) when Steam is initialized and
            // five (0..4) otherwise.
            bottom = (GrandClassGame.SteamInitialized ? 3 : 4);

            foreach (KeyValuePair<string, Tree<Job>> treePair in JobManager.AllJobTrees)
            {
                // Registering unseen names here guarantees that the isTreeOn lookups below and in
                // the toggle handlers find a key.
                if (!isTreeOn.ContainsKey(treePair.Value.Name))
                {
                    isTreeOn.Add(treePair.Value.Name, 0);
                }

                Vector2 position = SelectionPanelOrigin + currentHeight;
                // The option's width is the scaled text width plus 10 pixels of padding. Its
                // starting choice comes from the remembered on/off value.
                MenuObject_option tree = new MenuObject_option(treePair.Value.Name, position, scale, new Vector2(Fonts.Font.MeasureString(treePair.Value.Name).X * scale + 10, 48), isTreeOn[treePair.Value.Name], Options.IsDemoMode, "On", "Off");
                // In demo mode no handlers are attached, so trees can be neither toggled nor
                // opened, and the dark font marks them as inactive.
                if (!Options.IsDemoMode)
                {
                    tree.Left += treeLeftSelect;
                    tree.Right += treeRightSelect;
                    tree.Confirm += TreeConfirm;
                }
                else
                {
                    tree.Font = Fonts.Font_Dark;
                }
                positions.Add(position);
                trees.Add(tree);
                menuObjects.Add(tree);
            }

            if (GrandClassGame.SteamInitialized)
            {
                // button to workshop
                MenuObject_button workshopOption = new MenuObject_button(ButtonStyle.Blueframe, new Vector2(Window.Width / 2, Window.Height - 170), scale, new Vector2(200, 48), "Workshop");
                workshopOption.Confirm += OpenWorkshop;
                menuObjects.Add(workshopOption);
            }

            // back button
            MenuObject_button backOption = new MenuObject_button(ButtonStyle.Pinkbrick, new Vector2(Window.Width / 2, Window.Height - 110), scale, Vector2.Zero, "Back");
            backOption.Confirm += OnCancel;
            menuObjects.Add(backOption);
            // Highlights the first item and clears every other item, so exactly one object starts
            // selected.
            menuObjects[0].OnSelect();
            for (int i = 1; i < menuObjects.Count; i++)
            {
                menuObjects[i].OnDeselect();
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            for (int i = 0; i < trees.Count; i++)
            {
                // Trees outside the window get alpha 0. Visible ones follow the screen's
                // TransitionAlpha, so they fade in and out with the screen. Trace: with top = 2
                // and bottom = 5, tree 3 is shown at positions[1].
                trees[i].TransitionAlpha = (byte)Math.Min(TransitionAlpha, (i >= top && i <= bottom) ? 255 : 0);
                if (i >= top && i <= bottom)
                {
                    trees[i].Position = positions[i - top];
                }
            }
        }

        protected override void OnCancel()
        {
            // Saves before the base cancel runs, so the toggles made on this screen are written
            // out when leaving.
            Cloudsaving.Save();
            base.OnCancel();
        }

        public override void HandleInput()
        {
            // change starts at the current index. Left and right are passed to the selected option
            // only when neither Up nor Down fired this frame.
            int change = SelectedIndex;

            if (InputManager.IsActionTriggered(InputAction.Down))
            {
                change++;
            }
            else if (InputManager.IsActionTriggered(InputAction.Up))
            {
                change--;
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
            if (change != SelectedIndex)
            {
                SelectedIndex = change;
                // Only tree entries scroll the window. Index 0 and the trailing one or two buttons
                // (Workshop and Back, or just Back) leave top and bottom unchanged.
                if (SelectedIndex != 0 && SelectedIndex < menuObjects.Count - (GrandClassGame.SteamInitialized ? 2 : 1))
                {
                    // The tree index is SelectedIndex - 1. Trace with Steam and a window of 0..3:
                    // moving to menu index 5 (tree 4) sets bottom = 4 and top = 1. Then moving to
                    // index 2 (tree 1) meets top, so the window stays 1..4.
                    if (SelectedIndex - 1 >= bottom)
                    {
                        this.bottom = SelectedIndex - 1;
                        this.top = bottom - ((GrandClassGame.SteamInitialized ? 3 : 4));
                    }
                    else if (SelectedIndex - 1 <= top)
                    {
                        this.top = SelectedIndex - 1;
                        this.bottom = top + (GrandClassGame.SteamInitialized ? 3 : 4);
                    }
                }
            }
            base.HandleInput();
        }

        private void OpenWorkshop(object sender, EventArgs e)
        {
            SteamScript.OpenWorkshop();
        }

        private void TreeConfirm(object sender, EventArgs e)
        {
            int index = SelectedIndex - 1;       // offset by 1 because of the current tree button
            if (index >= 0 && index < trees.Count)
            {
                MenuObject_option selectedTree = trees[index];
                string _name = selectedTree.Name;

                SoundManager.PlaySound(GameSound.Select, false, "Default");
                // Sets the screen to open next and the timer before it opens. The tree's option
                // Name is passed on as the tree to show.
                nextScreenTimer = 40;
                nextScreen = new ClassTreeScreen(_name);
            }
        }

        private void DefaultTreeConfirm(object sender, EventArgs e)
        {
            SoundManager.PlaySound(GameSound.Select, false, "Default");
            nextScreenTimer = 40;
            // Uses the fixed name "Current" instead of a tree name.
            nextScreen = new ClassTreeScreen("Current");
        }

        private void treeLeftSelect(object sender, EventArgs e)
        {
            int index = SelectedIndex - 1;       // offset by 1 because of the current tree button
            if (index >= 0 && index < trees.Count)
            {
                MenuObject_option selectedTree = trees[index];
                string _name = selectedTree.Name;

                // There are only two states, so both the left and right handlers simply flip the
                // value. The direction only decides whether SelectLeft or SelectRight updates the
                // option's display.
                if (isTreeOn[_name] == 1)
                {
                    isTreeOn[_name] = 0;
                }
                else
                {
                    isTreeOn[_name] = 1;
                }

                SoundManager.PlaySound(GameSound.Select, false, "Default");
                selectedTree.SelectLeft(isTreeOn[_name]);
                
                // A value of 0 means active. Trace: a value of 1 passes false, deactivating the
                // tree.
                JobManager.SetTreeActive((isTreeOn[_name] == 0), _name);
            }
        }

        private void treeRightSelect(object sender, EventArgs e)
        {
            int index = SelectedIndex - 1;       // offset by 1 because of the current tree button
            if (index >= 0 && index < trees.Count)
            {
                MenuObject_option selectedTree = trees[index];
                string _name = selectedTree.Name;

                if (isTreeOn[_name] == 1)
                {
                    isTreeOn[_name] = 0;
                }
                else
                {
                    isTreeOn[_name] = 1;
                }

                SoundManager.PlaySound(GameSound.Select, false, "Default");
                selectedTree.SelectRight(isTreeOn[_name]);

                // Same mapping as the left handler: the flipped value is sent to JobManager
                // immediately, with no confirm step.
                JobManager.SetTreeActive((isTreeOn[_name] == 0), _name);
            }
        }
    }
}
