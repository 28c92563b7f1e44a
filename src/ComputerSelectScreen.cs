/*
 * Runs a popup menu that fills the empty controller slots with computer opponents before a round.
 * LoadContent goes through every slot whose PlayerManager.IsPlaying value is not positive. For
 * each one it builds a frame, a difficulty option, a grid of team colour selectors and a
 * starting-job option, and gives the computer a random team that is not yet taken. HandleInput
 * drives a small state machine that moves focus from a frame into its difficulty, team and job
 * choices in turn, and the Left/Right handlers keep the per-computer arrays in step with the
 * options. The confirm button first checks that at least two distinct teams are present, then
 * creates, initializes and starts a CPUPlayer for each computer not set to Off and closes the
 * screen.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Grand_Class_Melee
{
    /// <summary>
    /// The per-computer arrays below are indexed by computer slot: the n-th controller slot, in
    /// ascending order, whose IsPlaying value is not positive. LoadContent, canPlay and
    /// ConfirmEntrySelected each rebuild that numbering by the same walk over the controllers, so
    /// they stay aligned only while that layout is unchanged.
    /// </summary>
    class ComputerSelectScreen : MenuScreen
    {
        /// <summary>
        /// One frame per computer slot. They sit at menuObjects indices 2 onward, which is why
        /// SelectedComp subtracts 2.
        /// </summary>
        private List<MenuObject_texture> computers = new List<MenuObject_texture>();
        private Terrain terrain;

        /// <summary>
        /// For each computer, one colour selector per team in team order, so element j stands for
        /// team j+1.
        /// </summary>
        private List<MenuObject_teamselect>[] team_selects;
        /// <summary>
        /// Chosen team per computer, stored 1-based like the IsPlaying values; subtract 1 to index
        /// team_selects or to pass to PlayerManager.AddPlayer.
        /// </summary>
        private int[] selected_team;

        /// <summary>
        /// Chosen difficulty per computer; Off leaves that computer out of canPlay and out of
        /// creation on confirm.
        /// </summary>
        private Difficulty[] teamDifficulties;
        /// <summary>
        /// Index into the job option's labels: 0 is the "Random" entry and n picks jobList[n-1]. It
        /// starts at 0 because the array is freshly created.
        /// </summary>
        private int[] selected_job;
        /// <summary>
        /// Controller slots left for computers: maxControllerCount minus the human count given to
        /// the constructor.
        /// </summary>
        private int maxComputerCount = 0;

        private int players;
        private MenuObject_option[] difficulties;
        private MenuObject_option[] startingJobs;

        /// <summary>
        /// Selects which of the focused computer's controls receives input; None means moving
        /// between frames and buttons.
        /// </summary>
        ComputerSelectionState computerSelectionState = ComputerSelectionState.None;
        /// <summary>
        /// Copy of PlayerManager.IsPlaying made in LoadContent, with each empty slot overwritten by
        /// the team given to its computer. GetUniqueTeam scans this copy, so it avoids the teams of
        /// humans and of computers already placed.
        /// </summary>
        private int[] isPlaying;

        /// <summary>
        /// Jobs offered this round, in the same order as the job option's labels that follow
        /// "Random".
        /// </summary>
        List<Job> jobList;

        /// <summary>
        /// True when humans and active computers together cover at least two different teams. For
        /// example, one human on team 3 plus two computers on team 3 marks a single team and fails,
        /// while moving one computer to team 5 passes.
        /// </summary>
        private bool canPlay
        {
            get
            {
                // One flag per team, so a team shared by several players counts once.
                bool[] players = new bool[Constants.maxPlayerCount];

                int compCount = 0;
                for (int i = 0; i < Constants.maxControllerCount; i++)
                {
                    // A positive value is that human's 1-based team; any other value marks an
                    // empty slot, which is matched to the next computer slot.
                    int playingInSlot = PlayerManager.IsPlaying[i];
                    if (playingInSlot > 0)
                    {
                        players[playingInSlot - 1] = true;
                    }
                    else
                    {
                        if (teamDifficulties[compCount] != Difficulty.Off)
                        {
                            players[selected_team[compCount] - 1] = true;
                        }
                        // compCount also advances for Off computers, so it stays aligned with the
                        // per-computer arrays.
                        compCount++;
                    }
                }

                // compCount is reused here to count the distinct teams that were marked.
                compCount = 0;
                for (int i = 0; i < Constants.maxPlayerCount; i++)
                {
                    if(players[i])
                    {
                        compCount++;
                    }
                }

                return compCount >= (2);
            }
        }

        /// <summary>
        /// Computer slot of the focused frame, e.g. index 3 gives computer 1. It has meaning only
        /// while a frame (index 2 or more) has focus; on the two buttons it is negative.
        /// </summary>
        private int SelectedComp { get { return SelectedIndex-2; } }

        /// <summary>
        /// players is the number of humans and sets how many computer slots exist. LoadContent
        /// sizes its arrays from it but fills them by scanning IsPlaying, so it must equal the
        /// count of positive IsPlaying entries. drawRoundText is turned off here and turned back on
        /// by OnCancel.
        /// </summary>
        public ComputerSelectScreen(int players, Terrain terrain)
            : base("AI Select", true)
        {
            this.terrain = terrain;

            maxComputerCount = Constants.maxControllerCount - players;
            this.players = players;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.8);

            IsPopup = true;
            PlayerSelectScreen.drawRoundText = false;
        }

        public override void LoadContent()
        {
            // Cloned so that the teams written for computers below leave PlayerManager's own array
            // as it was; canPlay and ConfirmEntrySelected still read that array to find the empty
            // slots.
            isPlaying = (int[])PlayerManager.IsPlaying.Clone();

            selected_team = new int[maxComputerCount];
            teamDifficulties = new Difficulty[maxComputerCount];
            selected_job = new int[maxComputerCount];

            team_selects = new List<MenuObject_teamselect>[maxComputerCount];

            difficulties = new MenuObject_option[maxComputerCount];
            startingJobs = new MenuObject_option[maxComputerCount];

            // Layout in pixels: four columns of playerSize width with equal gaps between the
            // borderStart margins. compSize uses integer maths, 256*128/100 = 327. With a
            // 1920-pixel window the gap is (1920-92-1024)/5 = 160.
            const int borderStart       = 46;
            const int playerSize        = 256;
            const int compSize          = playerSize * 128 /100;
            int playerBorderSize        = (Window.Width - borderStart * 2 - playerSize * 4) / 5;
            const int optionOffset      = 90;
            const int buttonOffset      = 80;

            // Label 0 is "Random", so label n+1 names jobList[n]; the job handlers and
            // ConfirmEntrySelected rely on this offset of one.
            jobList = JobManager.GetAllJobsFromRound(ScreenManager.Round);
            int stringLength = jobList.Count + 1;
            string[] jobNames = new string[stringLength];
            jobNames[0] = "Random";
            for(int i = 0; i < jobList.Count; i++)
            {
                jobNames[i+1] = jobList[i].Name;
            }

            // add texture group
            Vector2 position = Vector2.Zero;
            // count is the computer slot being built and advances only on empty controller slots.
            int count = 0;
            for (int i = 0; i < Constants.maxControllerCount; i++)
            {
                if (isPlaying[i] <= 0)
                {
                    // The team is chosen before this slot's isPlaying entry is overwritten with
                    // it, so later computers avoid it.
                    isPlaying[i] = GetUniqueTeam();
                    selected_team[count] = isPlaying[i];
                    teamDifficulties[count] = Difficulty.Easy;
                    // X centres the frame in controller column i, so each computer sits in its own
                    // controller's column. Y leaves optionOffset below the frame for the job
                    // option and the same distance above it for the difficulty option.
                    position = new Vector2(borderStart + (playerSize * i) + (playerBorderSize * (i + 1)) + (playerSize / 2), Window.Height - borderStart - playerBorderSize - compSize / 2 - optionOffset);

                    Texture2D texture;
                    Texture2D recolourTexture;
                    TextureManager.GetTexture(MenuTexture.ai_select_frame, out texture);
                    TextureManager.GetTexture(MenuTexture.ai_select_frame_recolour, out recolourTexture);
                    MenuObject_texture compSelect = new MenuObject_texture(texture, recolourTexture,
                                                                           new Point(172 * 4, 176 * 4), position,
                                                                           new Animation[]{new Animation("Idle"),
                                                                                  new Animation("Select", new Point(0,0), new Point(2,0), false),
                                                                                  new Animation("SelectIdle", new Point(2,0)),
                                                                                  new Animation("Deselect", new Point(1,0), new Point(1,0), false),
                                                                                  new Animation("Confirm", new Point(1,0), new Point(2,0), false),
                                                                                  new Animation("ConfirmIdle", new Point(2,0)),});
                    // The frame is tinted with its team's colour; TeamSelect changes the tint when
                    // the team moves.
                    compSelect.MenuColor = PlayerManager.GetTeamColor(selected_team[count]);
                    computers.Add(compSelect);

                    // The label index is the Difficulty cast to int, starting at Easy. The
                    // handlers wrap it over 0 to 4 to match these five labels, with 0 meaning Off.
                    difficulties[count] = new MenuObject_option("", position + new Vector2(0, -optionOffset),
                                                                Fonts.scale_ComputerSelect, new Vector2(30*4, 8*4),
                                                                (int)teamDifficulties[count], new string[] { "Off", "Easy", "Medium", "Hard", "Crazy" });
                    // The handlers find the computer through SelectedComp rather than the sender,
                    // so they act on whichever frame has focus.
                    difficulties[count].Left += new EventHandler<System.EventArgs>(difficultyLeft);
                    difficulties[count].Right += new EventHandler<System.EventArgs>(difficultyRight);

                    team_selects[count] = new List<MenuObject_teamselect>();
                    Texture2D select;
                    TextureManager.GetTexture(MenuTexture.colour_selector, out select);
                    // Four selectors per row, 44 pixels apart: team j+1 goes to column j % 4 and
                    // row j / 4. HandleInput's TeamSelect movement uses the same grid.
                    for (int j = 0; j < Constants.maxPlayerCount; j++)
                    {
                        team_selects[count].Add(new MenuObject_teamselect(select,
                                                new Vector2(position.X + ((j % 4) * 11 * 4) - (int)(16.5f * 4),
                                                            position.Y + ((j / 4) * 11 * 4) - 24), PlayerManager.GetTeamColor(j+1)));
                    }

                    startingJobs[count] = new MenuObject_option("", position + new Vector2(0, optionOffset),
                                                                Fonts.scale_ComputerSelect, new Vector2(30*4, 8*4),
                                                                selected_job[count], jobNames);
                    startingJobs[count].Left += new EventHandler<System.EventArgs>(jobLeft);
                    startingJobs[count].Right += new EventHandler<System.EventArgs>(jobRight);
                    count++;
                }
            }

            position = new Vector2(Window.Width / 2, Window.Height - buttonOffset + 10);

            MenuObject_button back = new MenuObject_button(ButtonStyle.Pinkbrick, position + new Vector2(-buttonOffset, 0), Fonts.scale_ComputerSelect, new Vector2(30*4, 8*4), new string[] { "BACK" });
            back.Confirm += new EventHandler<System.EventArgs>(OnCancel);

            MenuObject_button start = new MenuObject_button(ButtonStyle.Pinkbrick, position + new Vector2(buttonOffset, 0), Fonts.scale_ComputerSelect, new Vector2(30*4, 8*4), new string[] { "confirm" });
            start.Confirm += new EventHandler<System.EventArgs>(ConfirmEntrySelected);

            // This order fixes the indices HandleInput uses: 0 confirm, 1 back, then frames from 2
            // to maxComputerCount+1. HandleInput's own moves never go past the last frame, so
            // selectors and options are reached only through the state machine.
            menuObjects.Add(start);
            menuObjects.Add(back);

            menuObjects.AddRange(computers);
            for (int i = 0; i < maxComputerCount; i++)
            {
                menuObjects.AddRange(team_selects[i]);
            }
            menuObjects.AddRange(difficulties);
            menuObjects.AddRange(startingJobs);

            // Focus starts on the confirm button, and every other object is shown in its
            // deselected look.
            menuObjects[0].OnSelect();
            for (int i = 1; i < menuObjects.Count; i++)
            {
                menuObjects[i].OnDeselect();
            }

            base.LoadContent();
        }

        /// <summary>
        /// Steps the focused computer's job one label back, wrapping from "Random" (0) to the last
        /// job (jobList.Count). Names longer than 8 characters are scaled by 8/length, so a
        /// 12-letter name is drawn at two thirds of the base scale. "Random" and shorter names use
        /// the base scale.
        /// </summary>
        private void jobLeft(object sender, EventArgs e)
        {
            int currentJobIndex = selected_job[SelectedComp];
            currentJobIndex--;
            if (currentJobIndex < 0)
            {
                currentJobIndex = jobList.Count;
            }
            startingJobs[SelectedComp].SelectLeft(currentJobIndex);
            selected_job[SelectedComp] = currentJobIndex;
            if (currentJobIndex > 0)
            {
                if (jobList[currentJobIndex - 1].Name.Length > 8)
                {
                    startingJobs[SelectedComp].Scale = Fonts.scale_ComputerSelect * 8 / jobList[currentJobIndex - 1].Name.Length;
                }
                else
                {
                    startingJobs[SelectedComp].Scale = Fonts.scale_ComputerSelect;
                }
            }
            else
            {
                startingJobs[SelectedComp].Scale = Fonts.scale_ComputerSelect;
            }
        }

        /// <summary>
        /// Mirror of jobLeft: steps forward and wraps from the last job, index jobList.Count, back
        /// to 0, with the same 8/length text scaling.
        /// </summary>
        private void jobRight(object sender, EventArgs e)
        {
            int currentJobIndex = selected_job[SelectedComp];
            currentJobIndex++;
            if (currentJobIndex >= jobList.Count + 1)
            {
                currentJobIndex = 0;
            }
            startingJobs[SelectedComp].SelectRight(currentJobIndex);
            selected_job[SelectedComp] = currentJobIndex;
            if (currentJobIndex > 0)
            {
                if (jobList[currentJobIndex - 1].Name.Length > 8)
                {
                    startingJobs[SelectedComp].Scale = Fonts.scale_ComputerSelect * 8 / jobList[currentJobIndex - 1].Name.Length;
                }
                else
                {
                    startingJobs[SelectedComp].Scale = Fonts.scale_ComputerSelect;
                }
            }
            else
            {
                startingJobs[SelectedComp].Scale = Fonts.scale_ComputerSelect;
            }
        }

        /// <summary>
        /// Draws random teams from 1 to maxPlayerCount until one matches no entry of the isPlaying
        /// copy, so it must run after LoadContent has cloned that array. Because each assigned
        /// computer team is written back into the copy, the teams returned during loading differ
        /// from each other and from every human team.
        /// </summary>
        public int GetUniqueTeam()
        {
            int uniqueTeam;
            bool isInUse = false;
            do
            {
                isInUse = false;
                uniqueTeam = ScreenManager.Random.Next(Constants.maxPlayerCount) + 1;
                for(int i = 0; i < Constants.maxControllerCount; i++)
                {
                    if (uniqueTeam == isPlaying[i])
                    {
                        isInUse = true;
                    }
                }
            } while (isInUse);
            return uniqueTeam;
        }

        /// <summary>
        /// Steps the focused computer's difficulty down, wrapping 0 (Off) round to 4, the last
        /// label. Moving to Off disables the computer's frame, team selectors and job option, and
        /// any other value enables them again. In demo mode, levels above Easy are drawn with the
        /// dark font and the other bar texture; HandleInput's demo-mode check likewise lets only
        /// Easy go on to team selection.
        /// </summary>
        private void difficultyLeft(object sender, EventArgs e)
        {
            int difficulty = (int)teamDifficulties[SelectedComp];
            int old = difficulty;
            if (difficulty <= 0)
            {
                difficulty = 4;
            }
            else
            {
                --difficulty;
            }
            if (old != difficulty)
            {
                if (difficulty == 0)//off
                {
                    computers[SelectedComp].Enabled = false;
                    for (int j = 0; j < Constants.maxPlayerCount; j++)
                    {
                        team_selects[SelectedComp][j].Enabled = false;
                    }
                    startingJobs[SelectedComp].Enabled = false;
                }
                else
                {
                    computers[SelectedComp].Enabled = true;
                    for (int j = 0; j < Constants.maxPlayerCount; j++)
                    {
                        team_selects[SelectedComp][j].Enabled = true;
                    }
                    startingJobs[SelectedComp].Enabled = true;
                }
                SoundManager.PlaySound(GameSound.Select, true);
                // The option receives the new index so its label matches the value stored in
                // teamDifficulties.
                difficulties[SelectedComp].SelectLeft(difficulty);
                teamDifficulties[SelectedComp] = (Difficulty)difficulty;
                if (Options.IsDemoMode)
                {
                    if (difficulty > 1)
                    {
                        difficulties[SelectedComp].Font = Fonts.Font_Dark;
                        Texture2D texture;
                        TextureManager.GetTexture(MenuTexture.button_pinkbar_prayscale, out texture);
                        difficulties[SelectedComp].Texture = texture;
                    }
                    else
                    {
                        difficulties[SelectedComp].Font = Fonts.Font;
                        Texture2D texture;
                        TextureManager.GetTexture(MenuTexture.button_pinkbar, out texture);
                        difficulties[SelectedComp].Texture = texture;
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of difficultyLeft: steps up and wraps 4 back to 0 (Off), with the same enabling
        /// and demo-mode styling.
        /// </summary>
        private void difficultyRight(object sender, EventArgs e)
        {
            int difficulty = (int)teamDifficulties[SelectedComp];
            int old = difficulty;
            if (difficulty >= 4)
            {
                difficulty = 0;
            }
            else
            {
                ++difficulty;
            }
            if (old != difficulty)
            {
                if (difficulty == 0)//off
                {
                    computers[SelectedComp].Enabled = false;
                    for (int j = 0; j < Constants.maxPlayerCount; j++)
                    {
                        team_selects[SelectedComp][j].Enabled = false;
                    }
                    startingJobs[SelectedComp].Enabled = false;
                }
                else
                {
                    computers[SelectedComp].Enabled = true;
                    for (int j = 0; j < Constants.maxPlayerCount; j++)
                    {
                        team_selects[SelectedComp][j].Enabled = true;
                    }
                    startingJobs[SelectedComp].Enabled = true;
                }
                SoundManager.PlaySound(GameSound.Select, true);
                difficulties[SelectedComp].SelectRight(difficulty);
                teamDifficulties[SelectedComp] = (Difficulty)difficulty;
                if (Options.IsDemoMode)
                {
                    if (difficulty > 1)
                    {
                        difficulties[SelectedComp].Font = Fonts.Font_Dark;
                        Texture2D texture;
                        TextureManager.GetTexture(MenuTexture.button_pinkbar_prayscale, out texture);
                        difficulties[SelectedComp].Texture = texture;
                    }
                    else
                    {
                        difficulties[SelectedComp].Font = Fonts.Font;
                        Texture2D texture;
                        TextureManager.GetTexture(MenuTexture.button_pinkbar, out texture);
                        difficulties[SelectedComp].Texture = texture;
                    }
                }
            }
        }

        /// <summary>
        /// Menu state machine: None moves between frames and buttons. Ok on a frame goes
        /// DifficultySelect, then TeamSelect, then StartJobSelect, then back to None. Cancel steps
        /// back one stage; MenuScreen's own handling, which leaves on Cancel, runs only for a frame
        /// that began in None.
        /// </summary>
        public override void HandleInput()
        {
            // Focus changes are gathered in newIndex and applied after the switch, so every branch
            // reads the SelectedIndex the frame began with.
            int newIndex = SelectedIndex;
            // Saved so that an Ok or Cancel that returns to None this frame, such as Cancel from
            // DifficultySelect, is not also handled by base.HandleInput, which would leave the
            // screen.
            ComputerSelectionState stateAtStart = computerSelectionState;

            switch (computerSelectionState)
            { 
                case ComputerSelectionState.None:
                    // Index 0 is the confirm button: Up goes to the first frame and Left to back.
                    if (SelectedIndex == 0)
                    {
                        if (InputManager.IsActionTriggered(InputAction.Up))
                        {
                            newIndex = 2;
                            // An Off computer's frame is disabled, so its difficulty option is
                            // highlighted instead to show focus. The Off checks below move that
                            // highlight along as focus moves between frames.
                            if (teamDifficulties[newIndex - 2] == Difficulty.Off)
                            {
                                difficulties[newIndex - 2].OnSelect();
                            }
                        }
                        else if (InputManager.IsActionTriggered(InputAction.Left))
                        {
                            newIndex = 1;
                        }
                    }
                    else if (SelectedIndex == 1)
                    {
                        // Index 1 is the back button: Up goes to the first frame and Right to
                        // confirm.
                        if (InputManager.IsActionTriggered(InputAction.Up))
                        {
                            newIndex = 2;
                        }
                        else if (InputManager.IsActionTriggered(InputAction.Right))
                        {
                            newIndex = 0;
                        }
                    }
                    else
                    {
                        if (InputManager.IsActionTriggered(InputAction.Down))
                        {
                            newIndex = 0;
                            if (SelectedIndex >= 2 && teamDifficulties[SelectedIndex - 2] == Difficulty.Off)
                            {
                                difficulties[SelectedIndex - 2].OnDeselect();
                            }
                        }
                        else if (InputManager.IsActionTriggered(InputAction.Right))
                        {
                            // Clamped to the last frame, maxComputerCount+1. At that edge the
                            // index stays the same and no highlight changes.
                            newIndex = Math.Min(SelectedIndex + 1, maxComputerCount + 1);
                            if (newIndex != SelectedIndex)
                            {
                                if (teamDifficulties[newIndex - 2] == Difficulty.Off)
                                {
                                    difficulties[newIndex - 2].OnSelect();
                                }
                                if (teamDifficulties[SelectedIndex - 2] == Difficulty.Off)
                                {
                                    difficulties[SelectedIndex - 2].OnDeselect();
                                }
                            }
                        }
                        else if (InputManager.IsActionTriggered(InputAction.Left))
                        {
                            // Clamped to the first frame, index 2.
                            newIndex = Math.Max(SelectedIndex - 1, 2);
                            if (newIndex != SelectedIndex)
                            {
                                if (teamDifficulties[newIndex - 2] == Difficulty.Off)
                                {
                                    difficulties[newIndex - 2].OnSelect();
                                }
                                if (teamDifficulties[SelectedIndex - 2] == Difficulty.Off)
                                {
                                    difficulties[SelectedIndex - 2].OnDeselect();
                                }
                            }
                        }
                        else if (InputManager.IsActionTriggered(InputAction.Ok))
                        {
                            // Ok on any frame, including an Off one, opens its difficulty option.
                            computerSelectionState = ComputerSelectionState.DifficultySelect;
                            difficulties[SelectedComp].OnSelect();
                        }
                    }
                    if (SelectedObject is MenuObject_option)
                    {
                        MenuObject_option selectedOption = (MenuObject_option)SelectedObject;
                        if (InputManager.IsActionTriggered(InputAction.Left))
                        {
                            selectedOption.OnLeft(true);
                        }
                        else if (InputManager.IsActionTriggered(InputAction.Right))
                        {
                            selectedOption.OnRight(true);
                        }
                    }
                    if (InputManager.IsActionTriggered(InputAction.Cancel) || InputManager.IsActionTriggered(InputAction.ExitGame))
                    {
                        OnCancel();
                    }
                    break;
                case ComputerSelectionState.DifficultySelect:

                    // Left/Right are passed to the focused computer's difficulty option, which
                    // carries the difficultyLeft and difficultyRight handlers.
                    if (InputManager.IsActionTriggered(InputAction.Left))
                    {
                        difficulties[SelectedComp].OnLeft(true);
                    }
                    else if (InputManager.IsActionTriggered(InputAction.Right))
                    {
                        difficulties[SelectedComp].OnRight(true);
                    }
                    else if (InputManager.IsActionTriggered(InputAction.Ok))
                    {
                        // Confirming Off goes back to navigation and keeps the option highlighted,
                        // since the disabled frame can't show focus.
                        if (teamDifficulties[SelectedComp] == Difficulty.Off)
                        {
                            computerSelectionState = ComputerSelectionState.None;
                            difficulties[SelectedComp].OnSelect();
                        }
                        else if (Options.IsDemoMode)
                        {
                            // In demo mode only Easy moves on. Ok on Medium, Hard or Crazy does
                            // nothing and the state stays DifficultySelect.
                            if (teamDifficulties[SelectedComp] != Difficulty.Hard && teamDifficulties[SelectedComp] != Difficulty.Medium && teamDifficulties[SelectedComp] != Difficulty.Crazy)
                            {
                                computerSelectionState = ComputerSelectionState.TeamSelect;
                                difficulties[SelectedComp].OnDeselect();
                                // Highlights the selector of the stored team; selected_team is
                                // 1-based.
                                team_selects[SelectedComp][(selected_team[SelectedComp]  - 1)].OnSelect();
                            }
                        }
                        else
                        {
                            computerSelectionState = ComputerSelectionState.TeamSelect;
                            difficulties[SelectedComp].OnDeselect();
                            team_selects[SelectedComp][(selected_team[SelectedComp] - 1)].OnSelect();
                        }
                    }
                    else if (InputManager.IsActionTriggered(InputAction.Cancel))
                    {
                        // Cancel goes back to navigation and keeps the difficulty already chosen.
                        computerSelectionState = ComputerSelectionState.None;
                        difficulties[SelectedComp].OnConfirm();
                    }

                    break;
                case ComputerSelectionState.TeamSelect:
                    {
                        // Teams are 0-based here, as indices into the selector grid of two rows of
                        // four: 0 to 3 on top and 4 to 7 below.
                        int old_team = (selected_team[SelectedComp] - 1);
                        int new_team = old_team;

                        if (InputManager.IsActionTriggered(InputAction.Up)) 
                        {
                            // Up/Down jump four places between rows, and Left/Right stop at the
                            // row edges (0 and 4, 3 and 7) without wrapping. For example, index 5
                            // moves Up to 1, and Right from 3 stays at 3.
                            if (new_team > 3)
                            {
                                new_team -= 4;
                            }
                        }
                        else if (InputManager.IsActionTriggered(InputAction.Down))
                        {
                            if (new_team < 4)
                            {
                                new_team += 4;
                            }
                        }
                        else if (InputManager.IsActionTriggered(InputAction.Left))
                        {
                            if (new_team != 0 && new_team != 4)
                            {
                                new_team--;
                            }
                        }
                        else if (InputManager.IsActionTriggered(InputAction.Right))
                        {
                            if (new_team != 3 && new_team != 7)
                            {
                                new_team++;
                            }
                        }
                        else if (InputManager.IsActionTriggered(InputAction.Ok))
                        {
                            // Ok and Cancel leave new_team unchanged, so the retint block below
                            // doesn't run on the frame that leaves this state.
                            computerSelectionState = ComputerSelectionState.StartJobSelect;
                            team_selects[SelectedComp][new_team].OnDeselect();
                            startingJobs[SelectedComp].OnSelect();
                        }
                        else if (InputManager.IsActionTriggered(InputAction.Cancel))
                        {
                            computerSelectionState = ComputerSelectionState.DifficultySelect;
                            team_selects[SelectedComp][new_team].OnDeselect();
                            difficulties[SelectedComp].OnSelect();
                        }

                        // A move stores the team back 1-based, swaps the highlights and retints
                        // the frame with the selector's colour. A team already used by a human or
                        // another computer can still be chosen; canPlay is what demands two
                        // distinct teams.
                        if (old_team != new_team)
                        {
                            selected_team[SelectedComp] = new_team + 1;
                            team_selects[SelectedComp][old_team].OnDeselect();
                            team_selects[SelectedComp][new_team].OnSelect();
                            computers[SelectedComp].MenuColor = team_selects[SelectedComp][new_team].OverlayColor;

                            SoundManager.PlaySound(GameSound.Move, true);
                        }
                    }
                    break;
                case ComputerSelectionState.StartJobSelect:

                    // Left/Right go to the job option, which carries the jobLeft and jobRight
                    // handlers.
                    if (InputManager.IsActionTriggered(InputAction.Left))
                    {
                        startingJobs[SelectedComp].OnLeft(true);
                    }
                    else if (InputManager.IsActionTriggered(InputAction.Right))
                    {
                        startingJobs[SelectedComp].OnRight(true);
                    }
                    else if (InputManager.IsActionTriggered(InputAction.Ok))
                    {
                        // Ok ends this computer's setup and returns to navigation with its frame
                        // still focused.
                        computerSelectionState = ComputerSelectionState.None;
                        startingJobs[SelectedComp].OnDeselect();
                    }
                    else if (InputManager.IsActionTriggered(InputAction.Cancel))
                    {
                        // Cancel steps back to team selection and highlights the stored team's
                        // selector.
                        computerSelectionState = ComputerSelectionState.TeamSelect;
                        startingJobs[SelectedComp].OnDeselect();
                        team_selects[SelectedComp][(selected_team[SelectedComp] - 1)].OnSelect();
                    }
                    break;
                default:
                    break;
            }

            // Ok and Cancel sounds play here in every state, once per press.
            if (InputManager.IsActionTriggered(InputAction.Ok))
            {
                SoundManager.PlaySound(GameSound.Select, true);
            }
            else if (InputManager.IsActionTriggered(InputAction.Cancel))
            {
                SoundManager.PlaySound(GameSound.Back, true);
            }

            if (newIndex != SelectedIndex)
            {
                SelectedIndex = newIndex;
            }

            if (stateAtStart == ComputerSelectionState.None)
                base.HandleInput();
        }

        /// <summary>
        /// Darkens whatever lies behind this popup to two thirds of the transition alpha before
        /// drawing the menu, so the dimming fades in and out with the screen.
        /// </summary>
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3, spriteBatch);
            base.Draw(gameTime, spriteBatch);
        }

        /// <summary>
        /// Confirm button handler. If canPlay holds, it walks the controller slots in the same
        /// order as LoadContent so that count maps each empty slot to its computer slot. Each
        /// computer not set to Off becomes a CPUPlayer on that controller index, with a random seed
        /// and its chosen difficulty. It is then initialized with the terrain and its round is
        /// started. If canPlay fails, the confirm button is selected again and the screen stays
        /// open.
        /// </summary>
        void ConfirmEntrySelected(object sender, System.EventArgs e)
        {
            if (canPlay)
            {
                int count = 0;
                for (int i = 0; i < Constants.maxControllerCount; i++)
                {
                    if (PlayerManager.IsPlaying[i] <= 0)
                    {
                        if (teamDifficulties[count] != Difficulty.Off)
                        {
                            CPUPlayer newCPU = new CPUPlayer((PlayerIndex)i, ScreenManager.Random.Next(), teamDifficulties[count]);
                            // AddPlayer takes the team 0-based, unlike selected_team.
                            PlayerManager.AddPlayer(newCPU, selected_team[count] - 1);
                            // The CPU is read back from PlayerManager by controller index, and
                            // that instance is the one set up from here on.
                            CPUPlayer cpu = (CPUPlayer)PlayerManager.Player((PlayerIndex)i);
                            cpu.Initialize(terrain);
                            // Index 0, "Random", leaves cpu.Job as it is after Initialize; any
                            // other index picks jobList[index - 1].
                            if (selected_job[count] != 0)
                            {
                                cpu.Job = jobList[selected_job[count] - 1];
                            }
                            cpu.StartRound(cpu.Job, cpu.Ability_Secondary);
                        }
                        // count also advances for Off computers, so later slots stay matched to
                        // their own choices.
                        count++;
                    }
                }
                ExitScreen();
            }
            else
            {
                menuObjects[0].OnSelect();
            }
        }

        /// <summary>
        /// Clears PlayerSelectScreen.Starting and turns drawRoundText back on, since the
        /// constructor turned it off, before the base cancel handling runs. The back button and
        /// Cancel or ExitGame during navigation both come here.
        /// </summary>
        protected override void OnCancel()
        {
            PlayerSelectScreen.Starting = false;
            PlayerSelectScreen.drawRoundText = true;

            base.OnCancel();
        }
    }
}
