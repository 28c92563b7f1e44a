/*
 * Runs one player's column of the between-round menu as a state machine over SelectionState. It
 * covers joining, confirming or rebinding controls, choosing a class, a second ability and a team,
 * waiting, and the round and end-game score screens. The constructor builds every menu object,
 * disables them all and schedules a first state with SetNextState. Update counts that delay down
 * and then assigns CurrentState, whose setter turns off the old state's objects and turns on the
 * new state's. HandleInput acts only while no change is pending, and during the fading prompt it
 * mostly just speeds the prompt up.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

namespace Grand_Class_Melee
{
    /// <summary>
    /// Each instance owns one column of the menu. PlayerIndex picks this column's row in the shared
    /// prompted table, and it also picks the player whose job, scores and team colour fill the
    /// column.
    /// </summary>
    public class PlayerSelector
    {
        /// <summary>
        /// Heading of the round score sheet, drawn with scoringTypes, scores, totals and lines in
        /// the two round-scoring states. The constructor creates it only when this is not the first
        /// round and the player is already playing.
        /// </summary>
        TextObject score;

        /// <summary>
        /// Six labels, one per ScoringType index 0 to 5. They are built in the constructor's score
        /// loop and drawn side by side with scores.
        /// </summary>
        TextObject[] scoringTypes = new TextObject[6];

        /// <summary>
        /// Score strings matching scoringTypes index for index. Each comes from
        /// Scoring.GetScoreString for this player.
        /// </summary>
        TextObject[] scores = new TextObject[6];

        /// <summary>
        /// Weighted totals, one per sheet row. Only the constructor's default branch writes them,
        /// and Draw reads all four.
        /// </summary>
        TextObject[] totals = new TextObject[4];

        /// <summary>
        /// Underlines for the four rows that have totals. Each is 140 wide and 3 thick, drawn 27
        /// below its row's anchor.
        /// </summary>
        Line[] lines = new Line[4];

        /// <summary>
        /// Controller guide sprite. It is updated and drawn only while the state is
        /// gamepad_confirm, where it cycles through its first six animations.
        /// </summary>
        Sprite gamePad;

        /// <summary>
        /// Per prompt line, how far its fade has to go: 1 at the start and 0 at the end. Update
        /// derives it from promptTimer, and Draw turns it into a vertical slide.
        /// </summary>
        float[] promptOffset = new float[3];
        /// <summary>
        /// Which of the four texts each prompt line shows. A value of -1 marks no active prompt.
        /// </summary>
        int currentPrompt = 0;
        /// <summary>
        /// Only a negative value, or a prompt this player has not yet seen, is applied. Then the
        /// timers are reset (to zero for negative values, otherwise to promptTime), doubleTime is
        /// cleared and the prompt is marked as seen. A prompt already seen changes nothing except
        /// setting doubleTime, so any prompt still fading runs out five times faster. Example: the
        /// first entry to job_select starts prompt 1 at 1500/1700/1900 ms, but returning later does
        /// not restart it.
        /// </summary>
        public int CurrentPrompt { get { return currentPrompt; } set { if (value < 0 || !prompted[PlayerIndex, value]) { currentPrompt = value; if (value < 0) { promptTimer = new int[3]; } else { promptTimer = (int[])promptTime.Clone(); } doubleTime = false; if (value >= 0) { prompted[PlayerIndex, value] = true; } } else { doubleTime = true; } } }
        /// <summary>
        /// Three stacked text lines, each holding four alternatives. Draw passes CurrentPrompt to
        /// pick one alternative on every line.
        /// </summary>
        System.Collections.Generic.List<MenuText> prompts = new System.Collections.Generic.List<MenuText>();
        /// <summary>
        /// Milliseconds left for each prompt line. IsPrompting is true while any entry is above
        /// zero.
        /// </summary>
        int[] promptTimer = new int[3];
        int[] promptTime = new int[3] { 1500, 1700, 1900 };
        /// <summary>
        /// Per-line prompt opacity from 0 to 255. Update computes it, and Draw uses it both for the
        /// text and for the darkening overlay.
        /// </summary>
        byte[] alphas = new byte[3];
        /// <summary>
        /// When set, the prompt timers count down five times as fast. Any input given during a
        /// prompt sets it, and each applied CurrentPrompt clears it.
        /// </summary>
        bool doubleTime;
        /// <summary>
        /// Shared by every selector: one row per player index and one column per prompt, each true
        /// once that prompt has been shown. Entering join_game clears the player's row so the
        /// prompts show again after rejoining.
        /// </summary>
        static bool[,] prompted = new bool[4, 4];

        /// <summary>
        /// Every menu object of the column, in the order they are updated and drawn. Only enabled
        /// ones take part, and states enable the ones they need.
        /// </summary>
        System.Collections.Generic.List<MenuObject> menuObjects = new System.Collections.Generic.List<MenuObject>();

        int bobTimer;
        int bobTime = 2000;

        /// <summary>
        /// Player slot 0 to 3. It indexes the prompted rows, the team swatches and the per-player
        /// scoring data.
        /// </summary>
        public int PlayerIndex;
        /// <summary>
        /// Null until a controller is assigned. HandleInput does nothing while it is null.
        /// </summary>
        Input input;
        public Input Input
        {
            get { return input; }
            // Assigning a device also redraws all twelve key slots from its current action maps.
            // This is how a returning player sees their existing bindings.
            set
            {
                input = value;
                for (int i = 0; i < 12; i++)
                {
                    // A keyboard slot shows two things: the names of its letter and digit keys as
                    // text, and the last other key as an icon. A gamepad slot shows only the icon
                    // of its last button.
                    if (Input.ControllerType == ControllerType.Keyboard)
                    {
                        string text = "";
                        string key = "idle";
                        foreach (Keys binding in Input.ActionMaps[i].keyboardKeys)
                        {
                            // Codes 48 to 90 cover the D0 to D9 and A to Z keys, whose enum names
                            // are written out as text: Keys.W gives "W" and Keys.D1 gives "D1".
                            // Several such keys on one action are joined, so W plus S would read
                            // "WS".
                            if ((int)binding >= 48 && (int)binding <= 90)
                            {
                                text += binding;
                            }
                            else
                            {
                                // Any other key becomes the icon animation name, for example
                                // "LeftShift" or "OemComma". A later non-letter key replaces an
                                // earlier one.
                                key = string.Concat(binding);
                            }
                        }
                        // Slots with no letter key get empty text, and slots with no icon key keep
                        // the "idle" animation.
                        input_key_text[i].Text = text;
                        input_key_icons[i].PlayAnimation(key);
                    }
                    else
                    {
                        string key = "idle";
                        foreach (Buttons binding in Input.ActionMaps[i].gamePadButtons)
                        {
                            // Only the last button bound to the action decides the icon, for
                            // example "A" or "DPadUp".
                            key = string.Concat(binding);
                        }
                        input_key_text[i].Text = "";
                        input_key_icons[i].PlayAnimation(key);
                    }
                }
            }
        }

        /// <summary>
        /// Index 0 is Confirm and index 1 is Rebind. selected_input_button moves between them in
        /// input_confirm.
        /// </summary>
        System.Collections.Generic.List<MenuObject_button> input_buttons = new System.Collections.Generic.List<MenuObject_button>();

        /// <summary>
        /// Highlighted button in input_confirm. Leaving input_select puts it back to 0.
        /// </summary>
        int selected_input_button = 0;
        /// <summary>
        /// Next action slot to bind during rebinding, from 0 to 11. It returns to 0 once all twelve
        /// are bound.
        /// </summary>
        int selected_input_key = 0;
        /// <summary>
        /// Counts down the 500 ms a new key or button must be held before it is bound. Zero means
        /// the code is waiting for a fresh press.
        /// </summary>
        int newinput_timer = 0;

        /// <summary>
        /// The four lists below are filled in the constructor's loop over the twelve action slots.
        /// Text, icon and key background share the slot index. input_labels does not share it,
        /// since only slots 3, 7 and 8 onward get a label.
        /// </summary>
        System.Collections.Generic.List<MenuObject_text> input_key_text = new System.Collections.Generic.List<MenuObject_text>();
        System.Collections.Generic.List<MenuObject_texture> input_key_icons = new System.Collections.Generic.List<MenuObject_texture>();
        System.Collections.Generic.List<MenuObject_text> input_labels = new System.Collections.Generic.List<MenuObject_text>();
        System.Collections.Generic.List<MenuObject_texture> input_keys = new System.Collections.Generic.List<MenuObject_texture>();

        /// <summary>
        /// Key being held toward a binding. It is Keys.None when no key press is pending.
        /// </summary>
        Microsoft.Xna.Framework.Input.Keys binding_key = 0;
        /// <summary>
        /// Gamepad button being held toward a binding. It is null when no button press is pending.
        /// </summary>
        Microsoft.Xna.Framework.Input.Buttons? binding_button = null;

        /// <summary>
        /// Parallel to job_headers: entry j shows the ability of job j, so selected_job indexes
        /// both lists.
        /// </summary>
        System.Collections.Generic.List<MenuObject_ability> primary_abilities = new System.Collections.Generic.List<MenuObject_ability>();

        /// <summary>
        /// Arrow buttons beside the class and ability pickers. They show "ConfirmIdle" at either
        /// end of the list.
        /// </summary>
        MenuObject_texture left_arrow;
        MenuObject_texture right_arrow;

        /// <summary>
        /// Index into job_headers and primary_abilities. For a returning human player it starts at
        /// the current job's DefaultNext.
        /// </summary>
        int selected_job = 0;
        /// <summary>
        /// The job under the cursor. Other code can read it as the player's choice.
        /// </summary>
        public Job CurrentJob { get { return job_headers[selected_job].Job; } }
        System.Collections.Generic.List<MenuObject_job> job_headers = new System.Collections.Generic.List<MenuObject_job>();

        MenuObject_abilitytext abilitytext;

        /// <summary>
        /// Abilities carried over from earlier rounds. The list is empty in the first round and for
        /// a player who has not played yet, and that emptiness is what routes them to team_select.
        /// </summary>
        System.Collections.Generic.List<MenuObject_ability> secondary_abilities = new System.Collections.Generic.List<MenuObject_ability>();

        int selected_ability = 0;
        /// <summary>
        /// Indexing an empty list throws, which is why waiting checks secondary_abilities.Count
        /// before reading this.
        /// </summary>
        public Ability CurrentAbility { get { return secondary_abilities[selected_ability].Ability; } }

        System.Collections.Generic.List<MenuObject_teamselect> team_selects = new System.Collections.Generic.List<MenuObject_teamselect>();

        /// <summary>
        /// Swatch index from 0 to 7 in a four-by-two grid. It starts at PlayerIndex.
        /// </summary>
        int selected_team = 0;
        public int CurrentTeam { get { return selected_team; } }

        System.Collections.Generic.List<MenuObject_text> round_score_texts = new System.Collections.Generic.List<MenuObject_text>();

        System.Collections.Generic.List<MenuObject_text> stats_texts = new System.Collections.Generic.List<MenuObject_text>();

        System.Collections.Generic.List<MenuObject_text> end_game_score_texts = new System.Collections.Generic.List<MenuObject_text>();

        System.Collections.Generic.List<MenuObject_text> victory_place_text = new System.Collections.Generic.List<MenuObject_text>();
        /// <summary>
        /// Finishing place from 0 to 3. It indexes victory_place_text and picks the victory pose
        /// animation.
        /// </summary>
        public int Place { get; set; }
        /// <summary>
        /// When set, the victory pose plays the "3" animation whatever Place is.
        /// </summary>
        public bool IsLast { get; set; }
        MenuObject_text victory_name;
        MenuObject_texture victory_pose;

        MenuObject_text ready_text;

        /// <summary>
        /// Overlay sheet. Draw takes 256 by 1024 strips from it at x = 0, 256, 512, 768, 1024 and
        /// 1280.
        /// </summary>
        Texture2D blackout;
        /// <summary>
        /// Column area of 256 by 512, centred on the middle X and starting 240 above the middle Y.
        /// Draw splits it into two 128-wide halves for the overlay.
        /// </summary>
        Rectangle rectangle;

        MenuObject_background background;
        /// <summary>
        /// Write-only tint applied to every job header and, once it exists, the victory pose. The
        /// background's tint is set separately.
        /// </summary>
        Color Recolour { set {
                foreach (MenuObject_job header in job_headers) { header.MenuColor = value; }
                if (victory_pose != null) { victory_pose.MenuColor = value; }
            } }

        /// <summary>
        /// State that Update will apply when stateTimer runs out. It keeps its value afterwards,
        /// which is why HandleInput can compare it with the state at the start of the frame.
        /// </summary>
        SelectionState nextState;
        /// <summary>
        /// Milliseconds left before nextState is applied. While it is positive, HandleInput ignores
        /// all input.
        /// </summary>
        int stateTimer;
        public bool HasNextState { get { return stateTimer > 0; } }
        /// <summary>
        /// Every state change goes through this 120 ms delay. With 16 ms frames the new state takes
        /// over on the eighth Update, because 7 × 16 = 112 is still short of 120.
        /// </summary>
        public void SetNextState(SelectionState nextState) { this.nextState = nextState; stateTimer = 120; }
        MenuObject_text click_to_join;

        SelectionState currentState;
        /// <summary>
        /// Assigning runs two switches. The first turns off what the old state showed, and the
        /// second turns on and resets what the new state needs. Setting the same state again runs
        /// both switches, so its objects are switched off and on again.
        /// </summary>
        public SelectionState CurrentState
        {
            get { return currentState; }
            set
            {
                // The old value is kept because the first switch must tear down the state being
                // left after currentState already holds the new value.
                SelectionState previousState = currentState;
                currentState = value;
                switch (previousState)
                {
                    case SelectionState.join_game:
                        click_to_join.Enabled = false;
                        break;
                    // Leaving rebinding puts the highlight back on Confirm, so input_confirm opens
                    // on it.
                    case SelectionState.input_select:
                        input_buttons[0].OnSelect();
                        input_buttons[1].OnDeselect();
                        selected_input_button = 0;
                        break;
                    // Leaving input_confirm hides only the rebinding objects. The arrows and job
                    // headers are handled on entry to the next state.
                    case SelectionState.gamepad_confirm:
                        gamePadConfirmButton.Enabled = false;
                        break;
                    case SelectionState.input_confirm:
                        for (int i = 0; i < input_buttons.Count; i++)
                        {
                            input_buttons[i].Enabled = false;
                        }
                        for (int i = 0; i < input_labels.Count; i++)
                        {
                            input_labels[i].Enabled = false;
                        }
                        for (int i = 0; i < input_key_text.Count; i++)
                        {
                            input_key_text[i].Enabled = false;
                        }
                        for (int i = 0; i < input_key_icons.Count; i++)
                        {
                            input_key_icons[i].Enabled = false;
                        }
                        for (int i = 0; i < input_keys.Count; i++)
                        {
                            input_keys[i].Enabled = false;
                        }
                        break;
                    case SelectionState.job_select:
                        primary_abilities[selected_job].Enabled = false;
                        // This reads the nextState field, which holds the new state when the
                        // change came through SetNextState. Going back to input_confirm or to
                        // round_scoring skips the flash.
                        if (nextState != SelectionState.input_confirm&& nextState != SelectionState.round_scoring)
                        {
                            background.Flash(3);
                        }
                        break;
                    case SelectionState.ability_select:
                        secondary_abilities[selected_ability].Enabled = false;
                        background.Flash(3);
                        break;
                    case SelectionState.team_select:
                        for (int i = 0; i < team_selects.Count; i++)
                        {
                            team_selects[i].Enabled = false;
                        }
                        break;
                    case SelectionState.round_scoring:
                        for (int i = 0; i < round_score_texts.Count; i++)
                        {
                            round_score_texts[i].Enabled = false;
                        }
                        break;
                    case SelectionState.computer_round_scoring:
                        for (int i = 0; i < round_score_texts.Count; i++)
                        {
                            round_score_texts[i].Enabled = false;
                        }
                        break;
                    case SelectionState.end_game_scoring:
                        // These four cases assume victory_place_text has an entry at Place. The
                        // constructor builds those entries only for a player who is already
                        // playing after the first round.
                        victory_place_text[Place].Enabled = false;
                        for (int i = 0; i < end_game_score_texts.Count; i++)
                        {
                            end_game_score_texts[i].Enabled = false;
                        }
                        break;
                    case SelectionState.end_game_stats:
                        victory_place_text[Place].Enabled = false;
                        for (int i = 0; i < stats_texts.Count; i++)
                        {
                            stats_texts[i].Enabled = false;
                        }
                        break;
                    case SelectionState.computer_end_game_scoring:
                        victory_place_text[Place].Enabled = false;
                        for (int i = 0; i < end_game_score_texts.Count; i++)
                        {
                            end_game_score_texts[i].Enabled = false;
                        }
                        break;
                    case SelectionState.computer_end_game_stats:
                        victory_place_text[Place].Enabled = false;
                        for (int i = 0; i < stats_texts.Count; i++)
                        {
                            stats_texts[i].Enabled = false;
                        }
                        break;
                    case SelectionState.waiting:
                        ready_text.Enabled = false;
                        break;
                }
                // Entry actions for the new state. Null does nothing, and any state without a case
                // leaves the column as the first switch left it.
                switch (currentState)
                {
                    case SelectionState.Null:
                        break;
                    // Join screen: the background is hidden, prompts are stopped and the player's
                    // prompt history is cleared, so a new join shows every prompt again.
                    case SelectionState.join_game:
                        background.Enabled = false;
                        click_to_join.Enabled = true;
                        // This is set first with -1: a negative value always applies, so it zeroes
                        // the prompt timers before the row is cleared.
                        CurrentPrompt = -1;
                        prompted[PlayerIndex, 0] = false;
                        prompted[PlayerIndex, 1] = false;
                        prompted[PlayerIndex, 2] = false;
                        prompted[PlayerIndex, 3] = false;
                        break;
                    // Controller confirm: the class picker is put away, both overlay arrow flags
                    // are cleared so Draw uses the full-column strips, and prompt 0 is started.
                    case SelectionState.gamepad_confirm:
                        background.Enabled = true;
                        background.Frame1();
                        background.Flash(1);
                        gamePadConfirmButton.Enabled = true;
                        gamePadConfirmButton.OnSelect();
                        job_headers[selected_job].OnDeselect();
                        primary_abilities[selected_job].OnDeselect();
                        left_arrow.Enabled = false;
                        right_arrow.Enabled = false;
                        isRightArrow = false;
                        isLeftArrow = false;
                        abilitytext.OnDeselect();
                        CurrentPrompt = 0;
                        break;
                    // Same clean-up as gamepad_confirm, but it also shows all rebinding objects
                    // with their current text and icons, and highlights the selected button.
                    case SelectionState.input_confirm:
                        background.Enabled = true;
                        background.Frame1();
                        background.Flash(1);
                        for (int i = 0; i < input_buttons.Count; i++)
                        {
                            input_buttons[i].Enabled = true;
                        }
                        for (int i = 0; i < input_key_text.Count; i++)
                        {
                            input_key_text[i].Enabled = true;
                        }
                        for (int i = 0; i < input_key_icons.Count; i++)
                        {
                            input_key_icons[i].Enabled = true;
                        }
                        for (int i = 0; i < input_labels.Count; i++)
                        {
                            input_labels[i].Enabled = true;
                        }
                        for (int i = 0; i < input_keys.Count; i++)
                        {
                            input_keys[i].Enabled = true;
                        }
                        job_headers[selected_job].OnDeselect();
                        primary_abilities[selected_job].OnDeselect();
                        left_arrow.Enabled = false;
                        right_arrow.Enabled = false;
                        isRightArrow = false;
                        isLeftArrow = false;
                        input_buttons[selected_input_button].OnSelect();
                        abilitytext.OnDeselect();
                        CurrentPrompt = 0;
                        break;
                    // Rebinding starts from blank slots. Slot 0 keeps its animation while every
                    // other key background turns gray, so slot 0 is marked as the one awaiting a
                    // press.
                    case SelectionState.input_select:
                        background.Flash(1);
                        for (int i = 0; i < input_buttons.Count; i++)
                        {
                            input_buttons[i].Enabled = true;
                        }
                        for (int i = 0; i < input_key_text.Count; i++)
                        {
                            input_key_text[i].Enabled = true;
                            input_key_text[i].Text = "";
                        }
                        for (int i = 0; i < input_key_icons.Count; i++)
                        {
                            input_key_icons[i].Enabled = true;
                            input_key_icons[i].PlayAnimation("idle");
                        }
                        for (int i = 0; i < input_labels.Count; i++)
                        {
                            input_labels[i].Enabled = true;
                        }
                        for (int i = 0; i < input_keys.Count; i++)
                        {
                            input_keys[i].Enabled = true;
                            if (i != 0)
                            {
                                input_keys[i].PlayAnimation("Gray");
                            }
                        }
                        break;
                    // Class picker: both ability lines are reset to "-", the current job and its
                    // ability are highlighted, and prompt 1 is started.
                    case SelectionState.job_select:
                        abilitytext.OnSelect();
                        abilitytext.SetPrimary("-");
                        abilitytext.SetSecondary("-");
                        job_headers[selected_job].OnSelect();
                        primary_abilities[selected_job].OnSelect();
                        background.Frame2();
                        background.Flash(2);
                        left_arrow.Enabled = true;
                        right_arrow.Enabled = true;
                        // Each arrow is live only if there is room to move that way. At an end the
                        // arrow shows ConfirmIdle and its flag is cleared, which makes Draw use
                        // the plain overlay strip on that side. Example: with three jobs and
                        // selected_job = 0, only the right arrow is live.
                        if (selected_job !=job_headers.Count - 1)
                        {
                            right_arrow.OnDeselect();
                            isRightArrow = true;
                        }
                        else
                        {
                            right_arrow.PlayAnimation("ConfirmIdle");
                            isRightArrow = false;
                        }
                        if (selected_job != 0)
                        {
                            left_arrow.OnDeselect();
                            isLeftArrow = true;
                        }
                        else
                        {
                            left_arrow.PlayAnimation("ConfirmIdle");
                            isLeftArrow = false;
                        }
                        // In the first round the tints are white until a team is picked. In later
                        // rounds the constructor has already tinted them in the team colour.
                        if (ScreenManager.Is_First_Round)
                        {
                            Recolour = Color.White;
                            background.MenuColor = Color.White;
                        }
                        CurrentPrompt = 1;
                        break;
                    // Second-ability picker: the first ability line now shows the chosen job's
                    // ability, and the arrows follow the same end rule as the class picker, over
                    // secondary_abilities.
                    case SelectionState.ability_select:
                        secondary_abilities[selected_ability].Enabled = true;
                        abilitytext.SetPrimary(CurrentJob.Ability.Name);
                        abilitytext.SetSecondary("-");
                        left_arrow.Enabled = true;
                        right_arrow.Enabled = true;
                        if (selected_ability != secondary_abilities.Count - 1)
                        {
                            right_arrow.OnDeselect();
                            isRightArrow = true;
                        }
                        else
                        {
                            right_arrow.PlayAnimation("ConfirmIdle");
                            isRightArrow = false;
                        }
                        if (selected_ability != 0)
                        {
                            left_arrow.OnDeselect();
                            isLeftArrow = true;
                        }
                        else
                        {
                            left_arrow.PlayAnimation("ConfirmIdle");
                            isLeftArrow = false;
                        }
                        CurrentPrompt = 2;
                        break;
                    // Team picker: only the swatch at selected_team is highlighted. The job
                    // headers take that swatch's colour at once, and the arrows and their overlay
                    // flags are switched off.
                    case SelectionState.team_select:
                        for (int i = 0; i < team_selects.Count; i++)
                        {
                            team_selects[i].Enabled = true;
                            if (i == selected_team)
                            {
                                team_selects[i].OnSelect();
                            }
                            else
                            {
                                team_selects[i].OnDeselect();
                            }
                        }
                        left_arrow.Enabled = false;
                        right_arrow.Enabled = false;
                        isLeftArrow = false;
                        isRightArrow = false;
                        Recolour = team_selects[selected_team].OverlayColor;
                        if (ScreenManager.Is_First_Round)
                        {
                            background.MenuColor = Color.White;
                        }
                        abilitytext.SetPrimary(CurrentJob.Ability.Name);
                        CurrentPrompt = 3;
                        break;
                    // Ready screen: any victory pose is hidden, prompts stop and "Ready!" appears.
                    // Draw also dims the column at a fixed alpha in this state.
                    case SelectionState.waiting:
                        if (victory_pose != null)
                        {
                            victory_pose.Enabled = false;
                            victory_name.Enabled = false;
                        }
                        left_arrow.Enabled = false;
                        right_arrow.Enabled = false;
                        // Only later rounds have a second ability to list. The first round, and a
                        // player who joined after it, go through team_select instead.
                        if (secondary_abilities.Count > 0)
                        {
                            abilitytext.SetSecondary(CurrentAbility.Name);
                        }
                        if (ScreenManager.Is_First_Round || secondary_abilities.Count == 0)
                        {
                            background.MenuColor = team_selects[selected_team].OverlayColor;
                        }
                        // In the last round this state is reached from end_game_stats, and no
                        // flash is played.
                        if (!ScreenManager.Is_Last_Round)
                        {
                            background.Flash(2);
                        }
                        CurrentPrompt = -1;
                        ready_text.Enabled = true;
                        break;
                    // A computer player's sheet shows the background and score texts only. Update
                    // moves it on by itself in the last round.
                    case SelectionState.computer_round_scoring:
                        background.Enabled = true;
                        background.Frame1();
                        for (int i = 0; i < round_score_texts.Count; i++)
                        {
                            round_score_texts[i].Enabled = true;
                        }
                        break;
                    // Round sheet for a human player. In the last round the class picker is left
                    // as it is when coming back from the end-game screens.
                    case SelectionState.round_scoring:
                        if (victory_pose != null)
                        {
                            victory_pose.Enabled = false;
                            victory_name.Enabled = false;
                        }
                        background.Enabled = true;
                        background.Frame1();
                        if (!ScreenManager.Is_Last_Round)
                        {
                            job_headers[selected_job].OnDeselect();
                            primary_abilities[selected_job].OnDeselect();
                        }
                        left_arrow.Enabled = false;
                        right_arrow.Enabled = false;
                        abilitytext.OnDeselect();
                        for (int i = 0; i < round_score_texts.Count; i++)
                        {
                            round_score_texts[i].Enabled = true;
                        }
                        break;
                    // Final place screen. The pose is started only if it is not already showing,
                    // so switching between scoring and stats does not replay the animation.
                    case SelectionState.end_game_scoring:
                        background.Enabled = true;
                        background.Frame2();
                        victory_place_text[Place].Enabled = true;
                        if (!victory_pose.Enabled)
                        {
                            victory_pose.Enabled = true;
                            victory_name.Enabled = true;
                            // Places 0, 1 and 2 use the animation named after the place, and a
                            // last-placed player always uses "3". The first three all show the
                            // same single frame, while "3" plays three frames once, 40 ms each.
                            if (!IsLast)
                            {
                                victory_pose.PlayAnimation("" + Place);
                            }
                            else
                            {
                                victory_pose.PlayAnimation("3");
                            }
                        }
                        // The background is set for this Place on every entry, unlike the pose.
                        background.Place(Place);
                        for (int i = 0; i < end_game_score_texts.Count; i++)
                        {
                            end_game_score_texts[i].Enabled = true;
                        }
                        break;
                    // Same as end_game_scoring except the background frame is not reset and the
                    // per-metric stats appear instead of the end-game scores.
                    case SelectionState.end_game_stats:
                        background.Enabled = true;
                        victory_place_text[Place].Enabled = true;
                        if (!victory_pose.Enabled)
                        {
                            victory_pose.Enabled = true;
                            victory_name.Enabled = true;
                            if (!IsLast)
                            {
                                victory_pose.PlayAnimation("" + Place);
                            }
                            else
                            {
                                victory_pose.PlayAnimation("3");
                            }
                        }
                        background.Place(Place);
                        for (int i = 0; i < stats_texts.Count; i++)
                        {
                            stats_texts[i].Enabled = true;
                        }
                        break;
                    case SelectionState.computer_end_game_scoring:
                        background.Enabled = true;
                        background.Frame2();
                        victory_place_text[Place].Enabled = true;
                        if (!victory_pose.Enabled)
                        {
                            victory_pose.Enabled = true;
                            victory_name.Enabled = true;
                            if (!IsLast)
                            {
                                victory_pose.PlayAnimation("" + Place);
                            }
                            else
                            {
                                victory_pose.PlayAnimation("3");
                            }
                        }
                        background.Place(Place);
                        for (int i = 0; i < end_game_score_texts.Count; i++)
                        {
                            end_game_score_texts[i].Enabled = true;
                        }
                        break;
                    case SelectionState.computer_end_game_stats:
                        background.Enabled = true;
                        victory_place_text[Place].Enabled = true;
                        if (!victory_pose.Enabled)
                        {
                            victory_pose.Enabled = true;
                            victory_name.Enabled = true;
                            if (!IsLast)
                            {
                                victory_pose.PlayAnimation("" + Place);
                            }
                            else
                            {
                                victory_pose.PlayAnimation("3");
                            }
                        }
                        background.Place(Place);
                        for (int i = 0; i < stats_texts.Count; i++)
                        {
                            stats_texts[i].Enabled = true;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Milliseconds since the computer screens last changed. It keeps counting every frame, but
        /// it is checked and reset only in the last round.
        /// </summary>
        int computerVictoryTimer;

        /// <summary>
        /// Only button of the gamepad_confirm screen. It is enabled only in that state.
        /// </summary>
        MenuObject_button gamePadConfirmButton;
        #region controls_button_position
        /// <summary>
        /// The offsets from here on are relative to the column's MiddlePosition and are added to it
        /// in the constructor.
        /// </summary>
        Vector2 controls_button_gamepadconfirm_position = new Vector2(0f, 177f);
        Vector2 controls_button_confirm_position = new Vector2(0f, 152f);
        Vector2 controls_button_rebind_position = new Vector2(0f, 202f);

        /// <summary>
        /// Top-left key of the rebinding grid. Every key position is built from it in steps of
        /// controls_keys_next_key.
        /// </summary>
        Vector2 controls_keys_first_position = new Vector2(-62f, -170f);
        #endregion
        #region controls_labels_position
        Vector2 controls_keys_labels_position = new Vector2(22f, -8f);
        #endregion

        #region controls_keys_next
        /// <summary>
        /// Grid step: 33 across and 34 down.
        /// </summary>
        Vector2 controls_keys_next_key = new Vector2(33f, 34f);
        #endregion
        #region left_arrow_position
        Vector2 left_arrow_position = new Vector2(-100f, -80f);
        #endregion
        #region right_arrow_position
        Vector2 right_arrow_position = new Vector2(100f, -80f);
        #endregion

        #region color_selector_position
        /// <summary>
        /// First team swatch. The swatches are laid out 44 apart in four columns and two rows.
        /// </summary>
        Vector2 color_selector_position = new Vector2(-66f, 10f);
        #endregion

        #region ability_text_position
        Vector2 ability_text_position = new Vector2(0f, 90f);
        #endregion

        #region job_position
        Vector2 job_position = new Vector2(0f, -80f);
        #endregion

        /// <summary>
        /// Builds everything the column can ever show, positioned around MiddlePosition. What is
        /// created depends on the round and on whether this player is already playing. All objects
        /// end up disabled, and a first state is scheduled through SetNextState.
        /// </summary>
        public PlayerSelector(int playerIndex, Vector2 MiddlePosition)
        {
            Texture2D gamePadTexture;
            TextureManager.GetTexture(MenuTexture.gamepad_guide, out gamePadTexture);
            // Controller guide of 340 by 512 frames, placed 48 above the middle. The six named
            // animations are the ones the gamepad_confirm screen cycles through by index.
            gamePad = new Sprite(gamePadTexture, new Point(340, 512), new Vector3(MiddlePosition.X, MiddlePosition.Y - 48, 0), new Animation[]
            {
                new Animation("Slash", new Point(0,0), new Point(2,0), true, 100),
                new Animation("Thrust", new Point(3,0), new Point(5,0), true, 100),

                new Animation("Primary", new Point(0,1), new Point(2,1), true, 100),
                new Animation("Secondary", new Point(3,1), new Point(5,1), true, 100),

                new Animation("Move", new Point(0,2), new Point(2,2), true, 100),
                new Animation("Look", new Point(3,2), new Point(5,2), true, 100),

                new Animation(new Point(0,3), true),
            });
            gamePad.PlayAnimation("Slash");
            gamePad.TransitionAlpha = 255;

            gamePadConfirmButton = new MenuObject_button(ButtonStyle.Pinkbrick, controls_button_gamepadconfirm_position + MiddlePosition, Fonts.scale_PlayerMenu_InputText, "Confirm");

            // PlayerIndex must be set before any state change, since the setters index prompted
            // with it.
            PlayerIndex = playerIndex;

            TextureManager.GetTexture(MenuTexture.player_column_blackout, out blackout);

            Texture2D backgroundTexture;
            TextureManager.GetTexture(MenuTexture.player_column_baseframes, out backgroundTexture);
            background = new MenuObject_background(backgroundTexture, MiddlePosition + new Vector2(0, 16));
            // Spans x from Middle - 128 to Middle + 128 and y from Middle - 240 to Middle + 272.
            rectangle = new Rectangle((int)MiddlePosition.X - 128, (int)MiddlePosition.Y-240, 256, 512);

            click_to_join = new MenuObject_text("Join Game", Fonts.scale_PlayerMenu_JoinGame, MiddlePosition, true);
            // In demo mode the join text for slots 2 and 3 uses the dark font and gray colour.
            // Slots 0 and 1 keep the default look.
            if (playerIndex > 1 && Options.IsDemoMode)
            {
                click_to_join.Font = Fonts.Font_Dark;
                click_to_join.Color = Color.Gray;
            }

            Texture2D buttonTexture;
            TextureManager.GetTexture(MenuTexture.menu_arrow, out buttonTexture);

            // Left arrow on sheet row 0 and right arrow on row 1. "Confirm" plays frames 1 to 4
            // once and stops on frame 4, the same frame that "ConfirmIdle" holds.
            left_arrow = new MenuObject_texture(buttonTexture, new Point(148, 132), left_arrow_position + MiddlePosition, new Animation[]
            {
                new Animation("Idle"),
                new Animation("Select", new Point(1, 0), new Point(3, 0), false),
                new Animation("Confirm", new Point(1, 0), new Point(4, 0), false),
                new Animation("ConfirmIdle", new Point(4, 0)),
            });
            right_arrow = new MenuObject_texture(buttonTexture, new Point(148, 132), right_arrow_position + MiddlePosition, new Animation[]
            {
                new Animation("Idle", new Point(0, 1)),
                new Animation("Select", new Point(1, 1), new Point(3, 1), false),
                new Animation("Confirm", new Point(1, 1), new Point(4, 1), false),
                new Animation("ConfirmIdle", new Point(4, 1)),
            });





            MenuObject_button button_confirm;
            MenuObject_button button_rebind;
            button_confirm = new MenuObject_button(ButtonStyle.Pinkbrick, controls_button_confirm_position + MiddlePosition, Fonts.scale_PlayerMenu_InputText, "Confirm");
            button_rebind = new MenuObject_button(ButtonStyle.Pinkbrick, controls_button_rebind_position + MiddlePosition, Fonts.scale_PlayerMenu_InputText, "Rebind");

            // Order matters: selected_input_button 0 must be Confirm and 1 must be Rebind for the
            // input_confirm handling.
            input_buttons.Add(button_confirm);
            input_buttons.Add(button_rebind);
            // One key background, text, icon and possibly a label for each of the twelve action
            // slots, all placed at the same computed position.
            for (int i = 0; i < 12; i++)
            {
                #region Positioning

                Vector2 key_position = controls_keys_first_position + MiddlePosition;
                // The movement slots form a three-wide cross with the up key above the middle; the
                // look slots repeat the cross 68 lower. With the first key at (-62, -170): Up
                // (-29, -170), Left (-62, -136), Down (-29, -136), Right (4, -136), LookUp (-29,
                // -102), LookDown (-29, -68), LookLeft (-62, -68), LookRight (4, -68).
                switch ((InputAction)i)
                {
                    case InputAction.Up:
                        key_position.X += controls_keys_next_key.X;
                        break;
                    case InputAction.Down:
                        key_position += controls_keys_next_key;
                        break;
                    case InputAction.Left:
                        key_position.Y += controls_keys_next_key.Y;
                        break;
                    case InputAction.Right:
                        key_position += controls_keys_next_key;
                        key_position.X += controls_keys_next_key.X;
                        break;
                    case InputAction.LookUp:
                        key_position.Y += controls_keys_next_key.Y * 2;
                        key_position.X += controls_keys_next_key.X;
                        break;
                    case InputAction.LookDown:
                        key_position.Y += controls_keys_next_key.Y * 2;
                        key_position += controls_keys_next_key;
                        break;
                    case InputAction.LookLeft:
                        key_position.Y += controls_keys_next_key.Y * 2;
                        key_position.Y += controls_keys_next_key.Y;
                        break;
                    case InputAction.LookRight:
                        key_position.Y += controls_keys_next_key.Y * 2;
                        key_position += controls_keys_next_key;
                        key_position.X += controls_keys_next_key.X;
                        break;
                    default:
                        // Any other slot stacks in the left column. It goes 34 × (i - 4) below the
                        // first key, so slot 8 sits at (-62, -34) and each later slot 34 further
                        // down.
                        key_position.Y += controls_keys_next_key.Y * (i - 4);
                        break;
                }
#endregion
                Texture2D idleTexture;
                TextureManager.GetTexture(MenuTexture.keybind_button, out idleTexture);
                // Background behind each slot. Rebinding plays Gray, Press and Confirmed on it as
                // the slot waits, is held and is bound.
                MenuObject_texture key = new MenuObject_texture(idleTexture, new Point(64, 64), key_position, new Animation[]
                {
                    new Animation("Idle"),
                    new Animation("Gray", new Point(1, 0)),
                    new Animation("Flash", new Point(2, 0), new Point(2, 0), false),
                    new Animation("Press", new Point(0, 1), new Point(2, 1), false),
                    new Animation("PressIdle", new Point(0, 2), new Point(3, 2), false, 80),
                    new Animation("Confirmed", new Point(0, 3), new Point(5, 3), false),
                });

                key.PlayAnimation("Idle");

                input_keys.Add(key);

                MenuObject_text keytext;
                // Text and icon sit 2 above the key background so they line up on its face.
                keytext = new MenuObject_text("", Fonts.scale_PlayerMenu_Casttime, key_position - new Vector2(0f,2),true);

                input_key_text.Add(keytext);

                Texture2D texture;
                TextureManager.GetTexture(MenuTexture.keybind_keys, out texture);

                // Icon names match the enum names of keys and gamepad buttons, so the Input setter
                // and Update can play the name of a binding directly. "idle" is played when a slot
                // has no icon.
                MenuObject_texture keykey = new MenuObject_texture(texture, new Point(64, 64), key_position-new Vector2(0f,2), new Animation[]
                {
                    new Animation("LeftShift", new Point(0, 2)),
                    new Animation("RightShift", new Point(0, 2)),
                    new Animation("LeftControl", new Point(1, 2)),
                    new Animation("RightControl", new Point(1, 2)),
                    new Animation("LeftAlt", new Point(2, 2)),
                    new Animation("RightAlt", new Point(2, 2)),
                    new Animation("Enter", new Point(3, 2)),
                    new Animation("Delete", new Point(4, 2)),
                    new Animation("Insert", new Point(5, 2)),
                    new Animation("Home", new Point(6, 2)),
                    new Animation("End", new Point(7, 2)),
                    new Animation("Space", new Point(8, 2)),
                    new Animation("Tab", new Point(9, 2)),
                    new Animation("Back", new Point(10, 2)),
                    new Animation("PageUp", new Point(11, 2)),
                    new Animation("PageDown", new Point(12, 2)),

                    new Animation("OemComma", new Point(0, 3)),
                    new Animation("OemPeriod", new Point(1, 3)),
                    new Animation("OemQuestion", new Point(2, 3)),
                    new Animation("OemPipe", new Point(3, 3)),
                    new Animation("OemOpenBrackets", new Point(4, 3)),
                    new Animation("OemCloseBrackets", new Point(5, 3)),
                    new Animation("OemSemicolon", new Point(6, 3)),
                    new Animation("OemQuotes", new Point(7, 3)),
                    new Animation("OemMinus", new Point(8, 3)),
                    new Animation("OemPlus", new Point(9, 3)),
                    new Animation("OemTilde", new Point(10, 3)),

                    new Animation("Up", new Point(0,4)),
                    new Animation("Down", new Point(1,4)),
                    new Animation("Left", new Point(2,4)),
                    new Animation("Right", new Point(3,4)),

                    new Animation("A", new Point(1,5)),
                    new Animation("B", new Point(3,5)),
                    new Animation("X", new Point(0,5)),
                    new Animation("Y", new Point(2,5)),
                    new Animation("DPadUp", new Point(12,5)),
                    new Animation("DPadDown", new Point(13,5)),
                    new Animation("DPadLeft", new Point(14,5)),
                    new Animation("DPadRight", new Point(15,5)),

                    new Animation("idle", new Point(100,100)),
                });

                input_key_icons.Add(keykey);
                // Labels go beside slot 3 ("Move"), slot 7 ("Look") and every slot from 8 on,
                // which are named after their InputAction. The label is 22 right and 8 above the
                // key.
                if (i == 3)
                {
                    MenuObject_text move;
                    move = new MenuObject_text("Move", Fonts.scale_PlayerMenu_InputText, controls_keys_labels_position + key_position);

                    input_labels.Add(move);
                }
                else if (i == 7)
                {
                    MenuObject_text look;
                    look = new MenuObject_text("Look", Fonts.scale_PlayerMenu_InputText, controls_keys_labels_position + key_position);

                    input_labels.Add(look);
                }
                else if (i >= 8)
                {
                    MenuObject_text action;
                    action = new MenuObject_text(((InputAction)i) + "", Fonts.scale_PlayerMenu_InputText, controls_keys_labels_position + key_position);

                    input_labels.Add(action);
                }
            }
            //Jobs & Abilities
            System.Collections.Generic.List<Job> jobs = new System.Collections.Generic.List<Job>();
            System.Collections.Generic.List<Ability> abilities = new System.Collections.Generic.List<Ability>();
            // The first round, and a player joining in a later round, get every job of the start
            // round. Later rounds offer the jobs that follow the player's current job, or the
            // same job again if none follow.
            if (ScreenManager.Is_First_Round || PlayerManager.IsPlaying[playerIndex] <= 0)
            {
                jobs = JobManager.GetAllJobsFromRound(ScreenManager.StartRound);
            }
            else if (PlayerManager.IsPlaying[playerIndex] > 0)
            {
                // A returning player is offered the jobs that follow their current one, and only
                // those the JobManager can look up by name.
                Player player = PlayerManager.Player((PlayerIndex)playerIndex);
                jobs = new System.Collections.Generic.List<Job>();
                foreach (Job job in JobManager.GetNextJobs(player.Job))
                {
                    Job newJob;
                    if (JobManager.GetJob(job.Name, out newJob))
                    {
                        jobs.Add(newJob);
                    }
                }
                if (jobs.Count <= 0)
                {
                    jobs.Add(player.Job);
                }
                // The list is shared, not copied. It becomes the choices for the second-ability
                // screen.
                abilities = player.PreviousAbilities;
                // Computer players get no Input here, so HandleInput never acts for them. A
                // human's device comes from the slot that matches their controller type.
                if (!(player is CPUPlayer))
                {
                    // DefaultNext is used as an index into the jobs list built above.
                    selected_job = player.Job.DefaultNext;
                    Input = InputManager.Inputs[(int)player.ControllerType];
                }
            }


            // Every job header and primary ability share the same spot on the job row. Only the
            // selected one is enabled, or in the header's case selected, at a time.
            for (int j = 0; j < jobs.Count; j++)
            {
                job_headers.Add(new MenuObject_job(jobs[j], new Point(128, 128), (job_position + MiddlePosition), new Animation[]
                {
                    new Animation("Idle", new Point(0, 8)),
                    new Animation("Select", new Point(1, 8), new Point(1, 8), false),
                }));

                primary_abilities.Add(new MenuObject_ability(jobs[j].Ability, job_position + MiddlePosition));
            }
            for (int i = 0; i < abilities.Count; i++)
            {
                secondary_abilities.Add(new MenuObject_ability(abilities[i], job_position + MiddlePosition));
            }

            Texture2D team_selectTexture;
            TextureManager.GetTexture(MenuTexture.colour_selector, out team_selectTexture);
            // Swatch i sits at column i % 4 and row i / 4, for example i = 6 at (-66 + 88, 10 +
            // 44). Its colour is team colour i + 1.
            for (int i = 0; i < 8; i++)
            {
                team_selects.Add(new MenuObject_teamselect(team_selectTexture, new Vector2(color_selector_position.X + (i % 4 * 44), color_selector_position.Y + (i / 4 * 44)) + MiddlePosition, PlayerManager.GetTeamColor(i + 1)));
            }
            // Each player starts on a different swatch in the top row.
            selected_team = playerIndex;

            abilitytext = new MenuObject_abilitytext(ability_text_position + MiddlePosition);

            if (!ScreenManager.Is_First_Round)
            {
                if (PlayerManager.IsPlaying[playerIndex] > 0)
                {
                    score = new TextObject("Score", MiddlePosition + new Vector2(0f, 146f), Justified.center, 0.22f);
                    score.Color = Color.White;
                    // Builds the round sheet from ScoringType indices 0 to 5. Two end-game types
                    // become "Round" and "Total" lines, and every other type becomes a row with a
                    // label, a raw score, a weighted total and an underline.
                    for (int i = 0; i < scoringTypes.Length; i++)
                    {
                        ScoringType type = (ScoringType)i;
                        switch (type)
                        {
                            // For index i the "Round" line sits at y = 64i - 74, and the "Total"
                            // line at 64i - 104, on the same sides.
                            case ScoringType.TopDamageEndGame:
                                scoringTypes[i] = new TextObject("Round", MiddlePosition + new Vector2(-80f, -90 + (64 * i) + 16), Justified.left, 0.18f);
                                scores[i] = new TextObject(Scoring.GetScoreString(ScoringType.Round, playerIndex) ?? "", MiddlePosition + new Vector2(80f, -90 + (64 * i) + 16), Justified.right, 0.14f);
                                break;
                            case ScoringType.TopKillsEndGame:
                                scoringTypes[i] = new TextObject("Total", MiddlePosition + new Vector2(-80f, -120 + (64 * i) + 16), Justified.left, 0.18f);
                                scores[i] = new TextObject(Scoring.GetScoreString(ScoringType.Total, playerIndex) ?? "", MiddlePosition + new Vector2(80f, -120 + (64 * i) + 16), Justified.right, 0.14f);
                                break;
                            // The label defaults to the enum name. Only these four types have
                            // friendlier text.
                            default:
                                string scoretext;
                                scoretext = type + "";
                                switch (type)
                                {
                                    case ScoringType.Survived:
                                        scoretext = "Survived:";
                                        break;
                                    case ScoringType.PerKill:
                                        scoretext = "Kills:";
                                        break;
                                    case ScoringType.PerDeath:
                                        scoretext = "Deaths:";
                                        break;
                                    case ScoringType.TopDamage:
                                        scoretext = "Top Damage:";
                                        break;
                                }
                                // Rows are 72 apart: index 0 anchors at y = -174, 1 at -102, 2 at
                                // -30 and 3 at 42.
                                Vector2 linePos = MiddlePosition + new Vector2(0f, -190 + (72 * i) + 16);
                                scoringTypes[i] = new TextObject(scoretext, linePos + new Vector2(-75f, -5f), Justified.left, 0.15f);
                                scores[i] = new TextObject(Scoring.GetScoreString(type, playerIndex), linePos + new Vector2(0f, 20f), Justified.center, 0.18f);
                                // The raw count times the type's weight. For example, 3 kills at a
                                // weight of 100 shows 300.
                                int total = Scoring.GetScoreInt(type, playerIndex) * Scoring.ScoreWeights(type);
                                totals[i] = new TextObject(total + "", linePos + new Vector2(65f, 43f), Justified.right, 0.18f);
                                // Green for a positive total and red for a negative one. A zero
                                // total keeps the TextObject's default colour.
                                if (total > 0)
                                {
                                    totals[i].Color = new Color(50, 255, 50);
                                }
                                else if (total < 0)
                                {
                                    totals[i].Color = new Color(255, 50, 50);
                                }
                                lines[i] = new Line(linePos + new Vector2(-70, 27), linePos + new Vector2(70, 27), Color.White, 3);
                                break;
                        }
                        scoringTypes[i].Color = Color.White;
                        scores[i].Color = Color.White;
                    }
                    // For each of the two end-game types, a title and its value are placed 24
                    // apart. The sets are 64 apart, starting at y = -10 for i = 4.
                    for (int i = 4; i < 6; i++)
                    {
                        string txt = "" + (ScoringType)i;
                        switch ((ScoringType)i)
                        {
                            case ScoringType.TopDamageEndGame:
                                txt = "Top Damage";
                                break;
                            case ScoringType.TopKillsEndGame:
                                txt = "Top Kills ";
                                break;
                        }
                        end_game_score_texts.Add(new MenuObject_text(txt, 0.2f, MiddlePosition+new Vector2(0f, -170 + (64 * (i-2) + 32)), true));
                        txt = Scoring.GetScoreString((ScoringType)i, playerIndex) ?? "";
                        end_game_score_texts.Add(new MenuObject_text(txt, 0.15f, MiddlePosition + new Vector2(0f, -170 + (64 * (i-2) + 24 + 32)), true));
                    }
                    // End-game total shown large near the bottom of the end_game_scoring screen.
                    int num = Scoring.GetScoreInt(ScoringType.endgame, playerIndex);
                    MenuObject_text title = new MenuObject_text("Total", 0.2f, MiddlePosition+new Vector2(0f, 126), true);
                    end_game_score_texts.Add(title);
                    MenuObject_text totalScore = new MenuObject_text(num + "", 0.4f, MiddlePosition+new Vector2(0f, 164), true);
                    end_game_score_texts.Add(totalScore);

                    // One stats line per ScoringMetric 0 to 3, stacked 55 apart from y = -20. Any
                    // metric without a case keeps its enum name.
                    for (int i = 0; i < 4; i++)
                    {
                        string txt = "" + (ScoringMetric)i;
                        switch ((ScoringMetric)i)
                        {
                            case ScoringMetric.survived:
                                txt = "Survived:";
                                break;
                            case ScoringMetric.kills:
                                txt = "Kills:";
                                break;
                            case ScoringMetric.deaths:
                                txt = "Deaths:";
                                break;
                            case ScoringMetric.damage_done:
                                txt = "Damage:";
                                break;
                        }
                        // The value goes on a second line, padded so that non-negative numbers up
                        // to four digits right-align in nine characters. 7 gives eight spaces then
                        // "7", 42 gives seven spaces, and 1234 gives five. Negative numbers skip
                        // the extra space, so -5 also ends up nine wide.
                        txt += "\n    ";
                        int metric = Scoring.GetMetrics((ScoringMetric)i, playerIndex);
                        if (metric >= 0)
                        {
                            txt += " ";
                        }
                        if (metric < 10)
                        {
                            txt += "   " + metric;
                        }
                        else if (metric < 100)
                        {
                            txt += "  " + metric;
                        }
                        else if (metric < 1000)
                        {
                            txt += " " + metric;
                        }
                        else
                        {
                            txt += metric;
                        }
                        stats_texts.Add(new MenuObject_text(txt, 0.2f, MiddlePosition+new Vector2(-80, -20 + (55 * i)), false));
                    }

                    // All four place labels share one position. Only the one at Place is ever
                    // enabled.
                    for (int i = 0; i < 4; i++)
                    {
                        string txt = "";
                        switch (i)
                        {
                            case 0:
                                txt = "1st";
                                break;
                            case 1:
                                txt = "2nd";
                                break;
                            case 2:
                                txt = "3rd";
                                break;
                            case 3:
                                txt = "4th";
                                break;
                        }
                        victory_place_text.Add(new MenuObject_text(txt, 0.4f, MiddlePosition - new Vector2(0f, 168), true));
                    }

                    Player player = PlayerManager.Player((PlayerIndex)playerIndex);
                    string playername;
                    // A computer player is named by its difficulty followed by "AI". A human is
                    // named by the PlayerIndex enum, for example "Player One".
                    if (player is CPUPlayer)
                    {
                        CPUPlayer cpu = (CPUPlayer)player;
                        playername = cpu.Difficulty + " AI";
                    }
                    else
                    {
                        playername = "Player " + (PlayerIndex)playerIndex;
                    }
                    victory_name = new MenuObject_text(playername, 0.18f, MiddlePosition - new Vector2(0f, 135), true);
                    // The job's base texture is read as a grid of 16 columns by 9 rows. Every pose
                    // animation uses row 8 of it.
                    Point textureSize = new Point(player.Job.BaseTexture.Width / 16, player.Job.BaseTexture.Height / 9);
                    victory_pose = new MenuObject_texture(player.Job.BaseTexture, player.Job.GreyTexture, textureSize, (job_position + MiddlePosition), new Animation[]
                        {
                        new Animation("0", new Point(0, 8)),
                        new Animation("1", new Point(0, 8)),
                        new Animation("2", new Point(0, 8)),
                        new Animation("3", new Point(0, 8), new Point(2, 8), false, 40),
                        });
                    // Scales one frame to about 128 pixels. Frames smaller than 16 by 9 are scaled
                    // as if they were that size. Example: a 1024 by 576 texture gives 64 by 64
                    // frames and a scale of 2.
                    victory_pose.Scale = new Vector2(128 / Math.Max(16, (float)textureSize.X), 128 / Math.Max(9, (float)textureSize.Y));
                }

            }
            ready_text = new MenuObject_text("Ready!", 0.3f, MiddlePosition+new Vector2(0f, 10f), true);

            // Background goes first so it is updated and drawn before everything else in the
            // column.
            menuObjects.Add(background);
            menuObjects.Add(click_to_join);
            menuObjects.Add(left_arrow);
            menuObjects.Add(right_arrow);
            menuObjects.AddRange(input_buttons);
            menuObjects.AddRange(input_keys);
            menuObjects.AddRange(input_key_text);
            menuObjects.AddRange(input_key_icons);
            menuObjects.AddRange(input_labels);
            menuObjects.AddRange(job_headers);
            menuObjects.AddRange(team_selects);
            menuObjects.AddRange(primary_abilities);
            menuObjects.AddRange(secondary_abilities);
            menuObjects.Add(abilitytext);
            menuObjects.AddRange(round_score_texts);
            menuObjects.AddRange(end_game_score_texts);
            menuObjects.AddRange(victory_place_text);
            // These two exist only for players who played an earlier round.
            if (victory_name != null) { menuObjects.Add(victory_name); }
            if (victory_pose != null) { menuObjects.Add(victory_pose); }
            menuObjects.AddRange(stats_texts);
            menuObjects.Add(ready_text);
            menuObjects.Add(gamePadConfirmButton);

            // Everything starts disabled and unselected. From here on only the state setter
            // decides what is visible.
            foreach (MenuObject menuObject in menuObjects)
            {
                menuObject.OnDeselect();
                menuObject.Enabled = false;
            }
            // First round: the join screen. Later rounds: a human who played goes to
            // round_scoring, a computer player to computer_round_scoring, and anyone else to
            // not_playing.
            if (ScreenManager.Is_First_Round)
            {
                SetNextState(SelectionState.join_game);
            }
            else if (PlayerManager.IsPlaying[playerIndex] > 0)
            {
                // A returning player's headers and background take their team colour at once,
                // since team_select is skipped for them.
                Recolour = PlayerManager.GetTeamColor((PlayerIndex)playerIndex);
                background.MenuColor = PlayerManager.GetTeamColor((PlayerIndex)playerIndex);
                if (PlayerManager.Player((PlayerIndex)playerIndex) is CPUPlayer)
                {
                    SetNextState(SelectionState.computer_round_scoring);
                }
                else
                {
                    SetNextState(SelectionState.round_scoring);
                }
            }
            else
            {
                SetNextState(SelectionState.not_playing);
            }
            //Prompts
            prompts = new System.Collections.Generic.List<MenuText>();
            // Line i of each prompt sits at y = -64 + 32i. Index 0 reads "REBIND YOUR CONTROLS?",
            // 1 "CHOOSE YOUR CLASS", 2 "CHOOSE YOUR 2nd ABILITY" and 3 "SELECT YOUR TEAM".
            prompts.Add(new MenuText(MiddlePosition + new Vector2(0f, -64f), Fonts.scale_PlayerMenu_Prompt, Color.White,
                "REBIND",
                "CHOOSE",
                "CHOOSE",
                "SELECT"));

            prompts.Add(new MenuText(MiddlePosition + new Vector2(0f, -32f), Fonts.scale_PlayerMenu_Prompt, Color.White,
                "YOUR",
                "YOUR",
                "YOUR 2nd",
                "YOUR"));

            prompts.Add(new MenuText(MiddlePosition + new Vector2(0f, 0f), Fonts.scale_PlayerMenu_Prompt, Color.White,
                "CONTROLS?",
                "CLASS",
                "ABILITY",
                "TEAM"));
        }

        #region HandleInput
        /// <summary>
        /// True when the arrow on that side can still move the cursor. Draw picks the overlay strip
        /// for each half from these flags.
        /// </summary>
        bool isLeftArrow;
        bool isRightArrow;
        /// <summary>
        /// Call once per frame before Update. It reads the triggered actions for the current state,
        /// moves selections or schedules the next state, then plays Select or Back when a state was
        /// scheduled and Move when a selection changed.
        /// </summary>
        public void HandleInput()
        {
            if (Input != null && stateTimer <= 0)
            {
                // These copies let the end of the method detect what this frame's input changed.
                SelectionState start = currentState;
                int job = selected_job;
                int abil = selected_ability;
                int key = selected_input_button;
                int color = selected_team;
                switch (CurrentState)
                {
                    case SelectionState.gamepad_confirm:
                        if (Input.IsActionTriggered(InputAction.Up) || Input.IsActionTriggered(InputAction.Left))
                        {
                            // A manual step sets the auto-advance clock to -1000, so the next
                            // automatic step comes after 2000 ms instead of 1000.
                            gamepadAnimationtime = -1000;
                            currentGamepadAnimation--;
                            // Wraps backwards over the six named animations: 0 steps to 5.
                            if (currentGamepadAnimation < 0)
                            {
                                currentGamepadAnimation += 6;
                            }
                            gamePad.PlayAnimation(currentGamepadAnimation);
                        }
                        else if (Input.IsActionTriggered(InputAction.Down) || Input.IsActionTriggered(InputAction.Right))
                        {
                            gamepadAnimationtime = -1000;
                            currentGamepadAnimation++;
                            currentGamepadAnimation %= 6;
                            gamePad.PlayAnimation(currentGamepadAnimation);
                        }
                        // While a prompt is fading, Ok only speeds it up. A second press after it
                        // ends does the confirm.
                        if (Input.IsActionTriggered(InputAction.Ok))
                        {
                            if (IsPrompting)
                            {
                                doubleTime = true;
                            }
                            else
                            {
                                gamePadConfirmButton.OnConfirm();
                                SetNextState(SelectionState.job_select);
                            }
                        }
                        else if (Input.IsActionTriggered(InputAction.Cancel))
                        {
                            if (IsPrompting)
                            {
                                doubleTime = true;
                            }
                            // Cancel hands the controller back by marking it unmapped, then
                            // returns to the join screen. Unlike Ok, it is not held back by a
                            // prompt.
                            InputManager.ControllerHasBeenMapped[(int)Input.ControllerType] = false;
                            SetNextState(SelectionState.join_game);
                        }
                        break;
                    case SelectionState.input_confirm:
                        if (Input.IsActionTriggered(InputAction.Up))
                        {
                            if (IsPrompting)
                            {
                                doubleTime = true;
                            }
                            // The highlight stops at either end instead of wrapping.
                            if (selected_input_button > 0)
                            {
                                input_buttons[selected_input_button].OnDeselect();
                                selected_input_button -= 1;
                                input_buttons[selected_input_button].OnSelect();
                            }
                        }
                        else if (Input.IsActionTriggered(InputAction.Down))
                        {
                            if (IsPrompting)
                            {
                                doubleTime = true;
                            }
                            if (selected_input_button < input_buttons.Count - 1)
                            {
                                input_buttons[selected_input_button].OnDeselect();
                                selected_input_button += 1;
                                input_buttons[selected_input_button].OnSelect();
                            }
                        }
                        else if (Input.IsActionTriggered(InputAction.Ok))
                        {
                            if (IsPrompting)
                            {
                                doubleTime = true;
                            }
                            else
                            {
                                input_buttons[selected_input_button].OnConfirm();
                                // Confirm keeps the current bindings and moves on to the class
                                // picker; Rebind goes through the rebinding slots.
                                if (selected_input_button == 0)
                                {
                                    SetNextState(SelectionState.job_select);
                                }
                                else
                                {
                                    // Rebind starts from empty maps. Each slot is then filled one
                                    // by one in Update; Ok, Cancel, Menu and ExitGame keep their
                                    // keys, so the device can still confirm and back out.
                                    Input.ActionMap[] previousMaps = Input.ActionMaps;
                                    Input.ClearActionMaps();
                                    for (int i = (int)InputAction.Ok; i <= (int)InputAction.ExitGame; i++)
                                        Input.ActionMaps[i] = previousMaps[i];
                                    SetNextState(SelectionState.input_select);

                                }
                            }
                        }
                        else if (Input.IsActionTriggered(InputAction.Cancel))
                        {
                            if (IsPrompting)
                            {
                                doubleTime = true;
                            }
                            InputManager.ControllerHasBeenMapped[(int)Input.ControllerType] = false;
                            SetNextState(SelectionState.join_game);
                        }
                        break;
                    // Each press goes through two steps: a fresh press starts the 500 ms hold that
                    // Update counts down, and once it is released the pending press is dropped so
                    // a new one can start.
                    case SelectionState.input_select:
                        if (newinput_timer <= 0)
                        {
                            if (Input.ControllerType == ControllerType.Keyboard)
                            {
                                // Escape is never taken as a binding: it is ignored here and added
                                // to Cancel once all twelve slots are bound.
                                Microsoft.Xna.Framework.Input.Keys timer = Input.IsNewKeyTrigger();
                                switch (timer)
                                {
                                    case Microsoft.Xna.Framework.Input.Keys.None:
                                        break;
                                    case Microsoft.Xna.Framework.Input.Keys.Escape:
                                        break;
                                    default:
                                        binding_key = timer;
                                        newinput_timer = 500;
                                        input_keys[selected_input_key].PlayAnimation("Press");
                                        break;
                                }
                            }
                            else if (Input.ControllerType != ControllerType.None)
                            {
                                Buttons? butt = Input.IsNewButtonTrigger();
                                // A button is taken only if it is not the first button of the
                                // Cancel map. A Cancel map with no buttons accepts any button.
                                if (butt != null && (input.ActionMaps[(int)InputAction.Cancel].gamePadButtons.Count <= 0 || input.ActionMaps[(int)InputAction.Cancel].gamePadButtons[0] != butt))
                                {
                                    binding_button = butt;
                                    newinput_timer = 500;
                                    input_keys[selected_input_key].PlayAnimation("Press");
                                }
                            }
                        }
                        else
                        {
                            // The press is dropped only when neither the key nor the button is
                            // still held.
                            if (!Input.IsKeyPressed(binding_key) && (!binding_button.HasValue || !Input.IsButtonPressed((Buttons)binding_button)))
                            {
                                binding_key = Microsoft.Xna.Framework.Input.Keys.None;
                                binding_button = null;
                                newinput_timer = 0;
                            }
                        }
                        break;
                    // Ok on the round sheet leads to the end-game screens in the last round, and
                    // to the class picker otherwise.
                    case SelectionState.round_scoring:
                        if (Input.IsActionTriggered(InputAction.Ok))
                        {
                            if (ScreenManager.Is_Last_Round)
                            {
                                SetNextState(SelectionState.end_game_scoring);
                            }
                            else
                            {
                                SetNextState(SelectionState.job_select);
                            }
                        }
                        break;
                    case SelectionState.job_select:
                        if (Input.IsActionTriggered(InputAction.Up))
                        {
                            if (IsPrompting)
                            {
                                doubleTime = true;
                            }
                            // Up and Down go to the ability display of the current job and do not
                            // change the selected job.
                            primary_abilities[selected_job].OnUp();
                        }
                        else if (Input.IsActionTriggered(InputAction.Down))
                        {
                            if (IsPrompting)
                            {
                                doubleTime = true;
                            }
                            primary_abilities[selected_job].OnDown();
                        }
                        else if (Input.IsActionTriggered(InputAction.Right))
                        {
                            if (IsPrompting)
                            {
                                doubleTime = true;
                            }
                            // Moving right stops at the last job. The arrow on that side plays
                            // Confirm and loses its flag on arrival, while the other arrow becomes
                            // live again.
                            if (selected_job < job_headers.Count - 1)
                            {
                                primary_abilities[selected_job].OnDeselect();
                                job_headers[selected_job].OnDeselect();
                                selected_job++;
                                primary_abilities[selected_job].OnSelect();
                                job_headers[selected_job].OnSelect();
                                if (selected_job == job_headers.Count - 1)
                                {
                                    right_arrow.OnConfirm();
                                    isRightArrow = false;
                                }
                                else
                                {
                                    right_arrow.OnSelect();
                                    isRightArrow = true;
                                }
                                isLeftArrow = true;
                                left_arrow.OnDeselect();
                                background.Flash(4);
                            }
                        }
                        else if (Input.IsActionTriggered(InputAction.Left))
                        {
                            if (IsPrompting)
                            {
                                doubleTime = true;
                            }
                            if (selected_job > 0)
                            {
                                primary_abilities[selected_job].OnDeselect();
                                job_headers[selected_job].OnDeselect();
                                selected_job--;
                                primary_abilities[selected_job].OnSelect();
                                job_headers[selected_job].OnSelect();
                                if (selected_job == 0)
                                {
                                    left_arrow.OnConfirm();
                                    isLeftArrow = false;
                                }
                                else
                                {
                                    left_arrow.OnSelect();
                                    isLeftArrow = true;
                                }
                                isRightArrow = true;
                                right_arrow.OnDeselect();
                                background.Flash(4);
                            }
                        }
                        else if (Input.IsActionTriggered(InputAction.Ok))
                        {
                            if (IsPrompting)
                            {
                                doubleTime = true;
                            }
                            else
                            {
                                // A player who joined after round 1 has no earlier abilities and
                                // no team yet, so picks a team as in the first round.
                                if (ScreenManager.Is_First_Round || secondary_abilities.Count == 0)
                                {
                                    SetNextState(SelectionState.team_select);
                                }
                                else
                                {
                                    SetNextState(SelectionState.ability_select);

                                }
                            }
                        }
                        else if (Input.IsActionTriggered(InputAction.Cancel))
                        {
                            if (IsPrompting)
                            {
                                doubleTime = true;
                            }
                            // In the first round Cancel goes back to the controller screen for the
                            // device: controller types with values 1 to 4 go to gamepad_confirm,
                            // any other to input_confirm. In later rounds it goes back to the
                            // round sheet.
                            if (ScreenManager.Is_First_Round)
                            {
                                if ((int)Input.ControllerType >= 1 && (int)Input.ControllerType <= 4)
                                {
                                    SetNextState(SelectionState.gamepad_confirm);
                                }
                                else
                                {
                                    SetNextState(SelectionState.input_confirm);
                                }
                            }
                            else
                            {
                                SetNextState(SelectionState.round_scoring);
                            }
                        }
                        break;
                    // Mirrors the class picker over secondary_abilities, except that Ok goes to
                    // waiting and Cancel back to the class picker.
                    case SelectionState.ability_select:
                        if (Input.IsActionTriggered(InputAction.Up))
                        {
                            if (IsPrompting)
                            {
                                doubleTime = true;
                            }
                            secondary_abilities[selected_ability].OnUp();
                        }
                        else if (Input.IsActionTriggered(InputAction.Down))
                        {
                            if (IsPrompting)
                            {
                                doubleTime = true;
                            }
                            secondary_abilities[selected_ability].OnDown();
                        }
                        else if (Input.IsActionTriggered(InputAction.Right))
                        {
                            if (IsPrompting)
                            {
                                doubleTime = true;
                            }
                            if (selected_ability < secondary_abilities.Count - 1)
                            {
                                secondary_abilities[selected_ability].OnDeselect();
                                selected_ability++;
                                secondary_abilities[selected_ability].OnSelect();
                                if (selected_ability == secondary_abilities.Count - 1)
                                {
                                    right_arrow.OnConfirm();
                                    isRightArrow = false;
                                }
                                else
                                {
                                    right_arrow.OnSelect();
                                    isRightArrow = true;
                                }
                                isLeftArrow = true;
                                left_arrow.OnDeselect();
                            }
                        }
                        else if (Input.IsActionTriggered(InputAction.Left))
                        {
                            if (IsPrompting)
                            {
                                doubleTime = true;
                            }
                            if (selected_ability > 0)
                            {
                                secondary_abilities[selected_ability].OnDeselect();
                                selected_ability--;
                                secondary_abilities[selected_ability].OnSelect();
                                if (selected_ability == 0)
                                {
                                    left_arrow.OnConfirm();
                                    isLeftArrow = false;
                                }
                                else
                                {
                                    left_arrow.OnSelect();
                                    isLeftArrow = true;
                                }
                                right_arrow.OnDeselect();
                                isRightArrow = true;
                            }
                        }
                        else if (Input.IsActionTriggered(InputAction.Ok))
                        {
                            if (IsPrompting)
                            {
                                doubleTime = true;
                            }
                            else
                            {
                                SetNextState(SelectionState.waiting);
                            }
                        }
                        else if (Input.IsActionTriggered(InputAction.Cancel))
                        {
                            if (IsPrompting)
                            {
                                doubleTime = true;
                            }
                            SetNextState(SelectionState.job_select);
                        }
                        break;
                    // Moves on a four-by-two grid with no wrapping. Up and Down jump 4, and Left
                    // and Right stop at columns 0 and 3. Example: 5 with Up gives 1, and 3 with
                    // Right stays 3.
                    case SelectionState.team_select:
                        if (Input.IsActionTriggered(InputAction.Up))
                        {
                            if (IsPrompting)
                            {
                                doubleTime = true;
                            }
                            if (selected_team > 3)
                            {
                                selected_team -= 4;
                            }
                        }
                        else if (Input.IsActionTriggered(InputAction.Down))
                        {
                            if (IsPrompting)
                            {
                                doubleTime = true;
                            }
                            if (selected_team < 4)
                            {
                                selected_team += 4;
                            }
                        }
                        else if (Input.IsActionTriggered(InputAction.Left))
                        {
                            if (IsPrompting)
                            {
                                doubleTime = true;
                            }
                            if (selected_team != 0 && selected_team != 4)
                            {
                                selected_team--;
                            }
                        }
                        else if (Input.IsActionTriggered(InputAction.Right))
                        {
                            if (IsPrompting)
                            {
                                doubleTime = true;
                            }
                            if (selected_team != 3 && selected_team != 7)
                            {
                                selected_team++;
                            }
                        }
                        else if (Input.IsActionTriggered(InputAction.Ok))
                        {
                            if (IsPrompting)
                            {
                                doubleTime = true;
                            }
                            else
                            {
                                SetNextState(SelectionState.waiting);
                            }
                        }
                        else if (Input.IsActionTriggered(InputAction.Cancel))
                        {
                            if (IsPrompting)
                            {
                                doubleTime = true;
                            }
                            SetNextState(SelectionState.job_select);
                        }
                        // After any change the old swatch is deselected, the new one selected, and
                        // the headers retinted. The current job header is then selected again.
                        if (color != selected_team)
                        {
                            team_selects[color].OnDeselect();
                            team_selects[selected_team].OnSelect();
                            Recolour = team_selects[selected_team].OverlayColor;

                            job_headers[selected_job].OnSelect();
                        }
                        break;
                    // Cancel leaves the ready screen back to the last choice made. That is the
                    // team picker for first-round or newly joined players, the stats screen in the
                    // last round, and the ability picker otherwise.
                    case SelectionState.waiting:
                        if (Input.IsActionTriggered(InputAction.Cancel))
                        {
                            if (ScreenManager.Is_First_Round || secondary_abilities.Count == 0)
                            {
                                SetNextState(SelectionState.team_select);
                            }
                            else
                            {
                                if (ScreenManager.Is_Last_Round)
                                {
                                    SetNextState(SelectionState.end_game_stats);
                                }
                                else
                                {
                                    SetNextState(SelectionState.ability_select);
                                }
                            }
                        }
                        break;
                    // Ok and Cancel step through round_scoring, end_game_scoring, end_game_stats
                    // and waiting.
                    case SelectionState.end_game_scoring:
                        if (Input.IsActionTriggered(InputAction.Cancel))
                        {
                            SetNextState(SelectionState.round_scoring);
                        }
                        else if (Input.IsActionTriggered(InputAction.Ok))
                        {
                            SetNextState(SelectionState.end_game_stats);
                        }
                        break;
                    case SelectionState.end_game_stats:
                        if (Input.IsActionTriggered(InputAction.Cancel))
                        {
                            SetNextState(SelectionState.end_game_scoring);
                        }
                        else if (Input.IsActionTriggered(InputAction.Ok))
                        {
                            SetNextState(SelectionState.waiting);
                        }
                        break;
                }
                // nextState holds the state a case above just scheduled. The enum order decides
                // the sound: a later state plays Select and an earlier one plays Back.
                if (nextState != start)
                {
                    if (start < nextState)
                    {
                        SoundManager.PlaySound(GameSound.Select);
                    }
                    if (start > nextState)
                    {
                        SoundManager.PlaySound(GameSound.Back);
                    }
                }


                // Any changed selection plays Move, and it also speeds up a prompt that is still
                // fading.
                if (job != selected_job || abil != selected_ability || key != selected_input_button || color != selected_team)
                {
                    if (IsPrompting)
                    {
                        doubleTime = true;
                    }
                    SoundManager.PlaySound(GameSound.Move);
                }
            }
        }
        #endregion

        /// <summary>
        /// Passes a fade value to every menu object, enabled or not.
        /// </summary>
        public byte TransitionAlpha { set { foreach (MenuObject menuObject in menuObjects) { menuObject.TransitionAlpha = value; } } }
        /// <summary>
        /// Auto-advance clock for the controller guide. It can be negative after a manual step.
        /// </summary>
        int gamepadAnimationtime;
        int currentGamepadAnimation;
        /// <summary>
        /// Advances one frame in this order: the controller guide, the prompt timers, the
        /// last-round computer screens, the enabled menu objects, any pending state change, and
        /// finally the rebinding hold.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            int eTime = gameTime.ElapsedGameTime.Milliseconds;
            if (CurrentState == SelectionState.gamepad_confirm)
            {
                // Steps to the next of the six guide animations every 1000 ms.
                gamepadAnimationtime += eTime;
                if (gamepadAnimationtime >= 1000)
                {
                    gamepadAnimationtime = 0;
                    currentGamepadAnimation++;
                    currentGamepadAnimation %= 6;
                    gamePad.PlayAnimation(currentGamepadAnimation);
                }
                gamePad.Update(eTime);
            }

            bobTimer += eTime;
            bobTimer %= bobTime;
            computerVictoryTimer += eTime;
            //prompt timer
            for (int i = 0; i < 3; i++)
            {
                // Only running lines are updated, so a finished line keeps the 0 opacity it had on
                // its last frame.
                if (promptTimer[i] > 0)
                {
                    promptTimer[i] -= eTime;
                    if (doubleTime)
                    {
                        // Together with the line above this removes five times the frame time, so
                        // a 1500 ms line ends in 300 ms.
                        promptTimer[i] -= eTime * 4;
                    }
                    if (promptTimer[i] < 0)
                    {
                        promptTimer[i] = 0;
                    }
                    promptOffset[i] = (float)(Math.Min(promptTimer[i], promptTime[0]) / (float)promptTime[0]);
                    // Fades in and out on a quartic curve. An offset of 1 or 0 gives 0, an offset
                    // of 0.5 gives 255, and 0.75 or 0.25 gives 255 × (1 - 0.5⁴) ≈ 239.
                    alphas[i] = (byte)Math.Min(255 * (1 - Math.Pow(((0.5 - promptOffset[i]) * 2), 4)), 255);
                }
            }
            // In the last round, every 3000 ms a computer player's column moves on by itself: from
            // the round sheet to the end-game scores, then back and forth between scores and
            // stats.
            if (ScreenManager.Is_Last_Round)
            {
                if (computerVictoryTimer >= 3000)
                {
                    computerVictoryTimer = 0;
                    switch (CurrentState)
                    {
                        case SelectionState.computer_round_scoring:
                            SetNextState(SelectionState.computer_end_game_scoring);
                            break;
                        case SelectionState.computer_end_game_scoring:
                            SetNextState(SelectionState.computer_end_game_stats);
                            break;
                        case SelectionState.computer_end_game_stats:
                            SetNextState(SelectionState.computer_end_game_scoring);
                            break;
                    }
                }
            }
            //menuObjects
            foreach (MenuObject menuObject in menuObjects)
            {
                if (menuObject.Enabled)
                {
                    menuObject.Update(eTime);
                }
            }
            // The new state is applied after the menu objects have updated this frame, so they
            // first show it on the next frame.
            if (stateTimer > 0)
            {
                stateTimer -= eTime;
                if (stateTimer <= 0)
                {
                    CurrentState = nextState;
                }
            }
            // Completes a pending binding once the key or button has been held for 500 ms. With 16
            // ms frames that takes 32 frames. Letting go early resets the timer and the slot
            // animation.
            if (newinput_timer > 0)
            {
                if (Input.ControllerType == ControllerType.Keyboard && Input.IsKeyPressed(binding_key))
                {
                    newinput_timer -= gameTime.ElapsedGameTime.Milliseconds;
                    if (newinput_timer <= 0)
                    {
                        // Slots 8 and 9 also add their input to Left_DR and Right_DR, so those
                        // actions get the same input.
                        if (selected_input_key == 8)
                        {
                            Input.ActionMaps[(int)Grand_Class_Melee.InputAction.Left_DR].keyboardKeys.Add(binding_key);
                        }
                        else if (selected_input_key == 9)
                        {
                            Input.ActionMaps[(int)Grand_Class_Melee.InputAction.Right_DR].keyboardKeys.Add(binding_key);
                        }
                        Input.ActionMaps[selected_input_key].keyboardKeys.Add(binding_key);

                        string text = "";
                        string key = "idle";
                        // The slot is labelled like the Input setter does it: a letter or digit
                        // key becomes text, and any other key becomes the icon name.
                        if ((int)binding_key >= 48 && (int)binding_key <= 90)
                        {
                            text += binding_key;
                        }
                        else
                        {
                            key = string.Concat(binding_key);
                        }
                        input_key_text[selected_input_key].Text = text;
                        input_key_icons[selected_input_key].PlayAnimation(key);
                        input_keys[selected_input_key].PlayAnimation("Confirmed");

                        selected_input_key++;
                        // After the twelfth slot, rebinding ends at input_confirm and Escape is
                        // added to Cancel, since Escape cannot be picked for a slot.
                        if (selected_input_key >= 12)
                        {
                            selected_input_key = 0;
                            SetNextState(SelectionState.input_confirm);
                            Input.ActionMaps[(int)Grand_Class_Melee.InputAction.Cancel].keyboardKeys.Add(Microsoft.Xna.Framework.Input.Keys.Escape);
                        }
                        else
                        {
                            input_keys[selected_input_key].PlayAnimation("Idle");
                        }

                        // Clearing the key here means the same press is not taken again for the
                        // next slot.
                        binding_key = Microsoft.Xna.Framework.Input.Keys.None;
                        SoundManager.PlaySound(GameSound.Move);
                        return;
                    }
                }
                else if (Input.ControllerType != ControllerType.None &&  binding_button != null && Input.IsButtonPressed((Buttons)binding_button))
                {
                    // Same completion for a held gamepad button. A button slot shows only the icon
                    // and no text.
                    newinput_timer -= gameTime.ElapsedGameTime.Milliseconds;
                    if (newinput_timer <= 0)
                    {
                        if (selected_input_key == 8)
                        {
                            Input.ActionMaps[(int)Grand_Class_Melee.InputAction.Left_DR].gamePadButtons.Add((Buttons)binding_button);
                        }
                        else if (selected_input_key == 9)
                        {
                            Input.ActionMaps[(int)Grand_Class_Melee.InputAction.Right_DR].gamePadButtons.Add((Buttons)binding_button);
                        }
                        Input.ActionMaps[selected_input_key].gamePadButtons.Add((Buttons)binding_button);

                        string key = "idle";
                        key = string.Concat((Buttons)binding_button);
                        input_key_text[selected_input_key].Text = "";
                        input_key_icons[selected_input_key].PlayAnimation(key);
                        input_keys[selected_input_key].PlayAnimation("Confirmed");

                        selected_input_key++;
                        if (selected_input_key >= 12)
                        {
                            selected_input_key = 0;
                            SetNextState(SelectionState.input_confirm);
                            // After the last slot, the four gamepad controller types also get Back
                            // added to Cancel.
                            if (Input.ControllerType == ControllerType.GamePad1 ||
                                Input.ControllerType == ControllerType.GamePad2 ||
                                Input.ControllerType == ControllerType.GamePad3 ||
                                Input.ControllerType == ControllerType.GamePad4)
                            {
                                Input.ActionMaps[(int)Grand_Class_Melee.InputAction.Cancel].gamePadButtons.Add(Buttons.Back);
                            }
                        }
                        else
                        {
                            input_keys[selected_input_key].PlayAnimation("Idle");
                        }

                        binding_button = null;
                        SoundManager.PlaySound(GameSound.Move);
                        return;
                    }
                }
                else
                {
                    // The held input was released or no longer matches, so the hold is dropped and
                    // the slot goes back to Idle.
                    newinput_timer = 0;
                    input_keys[selected_input_key].PlayAnimation("Idle");
                }
            }
        }
        /// <summary>
        /// True while any prompt line still has time left. Input checks it so that presses speed up
        /// the prompt instead of acting.
        /// </summary>
        bool IsPrompting
        {
            get
            {
                for (int i = 0; i < prompts.Count; i++)
                {
                    if (promptTimer[i] > 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Draws in layers: enabled menu objects, the controller guide, the round sheet, then the
        /// darkening overlay and the prompt lines. The overlay and prompts are drawn while a prompt
        /// is fading and always in waiting.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, GameTime gameTime, float transitionAlpha)
        {
            foreach (MenuObject menuObject in menuObjects)
            {
                if (menuObject.Enabled)
                {
                    menuObject.Draw(gameTime.ElapsedGameTime.Milliseconds, spriteBatch);
                }
            }

            if (CurrentState == SelectionState.gamepad_confirm)
            {
                gamePad.Draw(gameTime.ElapsedGameTime.Milliseconds, spriteBatch);
            }
            // In these two states the sheet objects are drawn as extras, using the objects built
            // in the constructor.
            if ((CurrentState == SelectionState.round_scoring || currentState == SelectionState.computer_round_scoring))
            {
                int eTime = gameTime.ElapsedGameTime.Milliseconds;
                score.Draw(eTime, spriteBatch);
                for (int i = 0; i < scoringTypes.Length; i++)
                {
                    scoringTypes[i].Draw(eTime, spriteBatch);
                    scores[i].Draw(eTime, spriteBatch);
                }
                for (int i = 0; i < totals.Length; i++)
                {
                    totals[i].Draw(eTime, spriteBatch);
                    lines[i].Draw(spriteBatch, transitionAlpha);
                }
            }
            if (IsPrompting || CurrentState == SelectionState.waiting)
            {
                byte backgroundAlpha = (byte)((Math.Max(alphas[0], alphas[2]) - 255) * 3 / 4 + 191);
                if (CurrentState == SelectionState.waiting)
                {
                    backgroundAlpha = 120;
                }
                // Each half of the column gets its own strip: the left half takes x from 0 to 127
                // and the right half the next 128.
                Rectangle destRect = rectangle;
                destRect.Width = destRect.Width / 2;
                Rectangle destRect2 = destRect;
                destRect2.X += destRect2.Width;
                // These three states always use the two strips at x = 1024 and 1280. Other states
                // pick each side by whether its arrow is live.
                if (currentState == SelectionState.input_confirm || currentState == SelectionState.gamepad_confirm || currentState == SelectionState.waiting)
                {
                    spriteBatch.Draw(blackout,
                        destRect,
                        new Rectangle(1024, 0, 256, 1024),
                        new Color(0, 0, 0, (int)(byte)(backgroundAlpha * transitionAlpha)));
                    spriteBatch.Draw(blackout,
                        destRect2,
                        new Rectangle(1024 + 256, 0, 256, 1024),
                        new Color(0, 0, 0, (int)(byte)(backgroundAlpha * transitionAlpha)));
                }
                else
                {
                    if (isLeftArrow)
                    {
                        spriteBatch.Draw(blackout,
                            destRect,
                            new Rectangle(256 * 2, 0, 256, 1024),
                            new Color(0, 0, 0, (int)(byte)(backgroundAlpha * transitionAlpha)));
                    }
                    else
                    {
                        spriteBatch.Draw(blackout,
                            destRect,
                            new Rectangle(0, 0, 256, 1024),
                            new Color(0, 0, 0, (int)(byte)(backgroundAlpha * transitionAlpha)));
                    }
                    if (isRightArrow)
                    {
                        spriteBatch.Draw(blackout,
                            destRect2,
                            new Rectangle(256 * 3, 0, 256, 1024),
                            new Color(0, 0, 0, (int)(byte)(backgroundAlpha * transitionAlpha)));
                    }
                    else
                    {
                        spriteBatch.Draw(blackout,
                            destRect2,
                            new Rectangle(256 * 1, 0, 256, 1024),
                            new Color(0, 0, 0, (int)(byte)(backgroundAlpha * transitionAlpha)));
                    }
                }
                // The three lines share CurrentPrompt, and each one is drawn only while its own
                // timer runs.
                for (int i = 0; i < prompts.Count; i++)
                {
                    if (promptTimer[i] > 0)
                    {
                        MenuText drawPrompt = prompts[i];
                        Vector2 offset = new Vector2(0, Fonts.Font.LineSpacing * Fonts.scale_PlayerMenu_AbilityDescription * ((i - 1) + promptOffset[i] * 3));
                        drawPrompt.Draw(spriteBatch, offset, new Color(255, 255, 255, (int)(byte)(alphas[i] * transitionAlpha)), CurrentPrompt);
                    }
                }
            }
        }
    }
}
