/*
 * A scoring setup menu edits a static table of six scoring values for each of seven presets. The
 * table is filled from GetPresets the first time the screen is built and is kept in static fields,
 * so edits and the chosen preset persist across new instances. Cycling the preset row loads that
 * preset's values into the six option rows. Changing any value first switches to the Custom preset
 * and copies the previous preset's row into it, so edits always land in Custom's row. In demo mode
 * no handlers are attached and the rows are read-only.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Grand_Class_Melee
{
   class CustomScoringMenuScreen : MenuScreen
   {
       /// <summary>
       /// Static, so presetScores is built only once and later screens reuse the edited table.
       /// </summary>
       public static bool initialized = false;

       MenuText perroundtext;
       MenuText endofgametext;
       public static ScoringPreset currentPreset = ScoringPreset.Tournament;
       MenuObject_option preset;
       /// <summary>
       /// Indexed [preset, scoring type]; OptionLeft and OptionRight keep each value between 0 and
       /// 20.
       /// </summary>
       public static int[,] presetScores;
       /// <summary>
       /// options[i] shows column i of the current preset's row. menuObjects holds the preset row
       /// at index 0 and these rows at 1 to 6, and the handlers rely on that layout.
       /// </summary>
       MenuObject_option[] options;

       /// <summary>
       /// Builds a new array on every read. Each entry starts at 10, the middle of the 0 to 20
       /// range, and each preset named in the switch overrides a few columns. A preset without a
       /// case, such as Custom, keeps all 10s.
       /// </summary>
       public static int[,] GetPresets
       {
           get
           {
               int[,] presetArray = new int[7, 6];
               for (int i = 0; i < 7; i++)
               {
                   for (int j = 0; j < 6; j++)
                   {
                       presetArray[i, j] = 10;
                   }
                   switch ((ScoringPreset)i)
                   {
                       case ScoringPreset.Classic:
                           presetArray[i, 0] = 11;
                           break;
                       case ScoringPreset.Deathmatch:
                           presetArray[i, 1] = 11;
                           presetArray[i, 4] = 12;
                           break;
                       case ScoringPreset.Brawler:
                           presetArray[i, 3] = 11;
                           presetArray[i, 5] = 12;
                           break;
                       case ScoringPreset.Tournament:
                           presetArray[i, 0] = 16;
                           presetArray[i, 1] = 11;
                           presetArray[i, 2] = 9;
                           presetArray[i, 3] = 13;
                           presetArray[i, 4] = 20;
                           presetArray[i, 5] = 20;
                           break;
                       case ScoringPreset.Performance:
                           presetArray[i, 0] = 12;
                           presetArray[i, 1] = 11;
                           presetArray[i, 4] = 15;
                           break;
                       case ScoringPreset.Justice:
                           presetArray[i, 1] = 11;
                           presetArray[i, 3] = 11;
                           presetArray[i, 4] = 16;
                           presetArray[i, 5] = 4;
                           break;
                   }
               }
               return presetArray;
           }
       }

       public CustomScoringMenuScreen()
           : base("Custom Scoring", true)
       {
           if (!initialized)
           {
               initialized = true;
               // Only the first construction loads the defaults; later ones keep the user's edits.
               presetScores = GetPresets;
           }
           perroundtext = new MenuText(new Vector2(Window.Width / 2, 210), Fonts.scale_OptionsMenu, Color.White, "Points per round");
           endofgametext = new MenuText(new Vector2(Window.Width / 2, 464), Fonts.scale_OptionsMenu, Color.White, "End game points");
           buffer = 4;
           Vector2 optionOffset = new Vector2(Window.Width / 2, 160);
           Vector2 optionSize = new Vector2(300, 32);
           float onelinescale = Fonts.scale_OptionsMenu;
           float multilinescale = Fonts.scale_OptionsMenu;

           string[] presetNames = new string[7];
           // Preset labels come from the enum names for values 0 to 6.
           for (int i = 0; i < 7; i++)
               presetNames[i] = "" + (ScoringPreset)i;

           bool read = Options.IsDemoMode;
           // The preset row opens on the static currentPreset, so reopening the screen shows the
           // last preset used.
           preset = new MenuObject_option("Presets",optionOffset + currentHeight, multilinescale, optionSize, (int)currentPreset, read, presetNames);
           if (!read)
           {
               preset.Left += presetLeftSelect;
               preset.Right += presetRightSelect;
           }
           menuObjects.Add(preset);
           options = new MenuObject_option[6];
           for (int i = 0; i < 6; i++)
           {
               string s = "";
               // TopDamage and TopDamageEndGame share a label; only their position, before or
               // after the gap below, tells them apart.
               switch ((ScoringType)i)
               {
                   case ScoringType.TopDamage:
                       s += "Most Damage";
                       break;
                   case ScoringType.TopDamageEndGame:
                       s += "Most Damage";
                       break;
                   case ScoringType.TopKillsEndGame:
                       s += "Most Kills";
                       break;
                   case ScoringType.PerDeath:
                       s += "Per Death";
                       break;
                   case ScoringType.PerKill:
                       s += "Per Kill";
                       break;
                   case ScoringType.Survived:
                       s += "Team Survival";
                       break;
               }
               Vector2 optionBonus = new Vector2(0, 44);
               // Rows 4 and 5 get an extra 44-pixel gap, separating the last two values from the
               // first four.
               if (i >= 4)
                   optionBonus.Y += 44;
               // Each row starts on the current preset's stored value, with -10 and 10 passed as
               // the option's bounds.
               options[i] = new MenuObject_option(s, optionOffset + currentHeight + optionBonus, multilinescale, optionSize, presetScores[(int)currentPreset, i], -10, 10, read);
               if (!read)
               {
                   options[i].Left += OptionLeft;
                   options[i].Right += OptionRight;
               }
               menuObjects.Add(options[i]);
           }

           MenuObject_button back = new MenuObject_button(ButtonStyle.Pinkbrick, new Vector2(Window.Width / 2, Window.Height - 110), onelinescale, Vector2.Zero, "Back");
           back.Confirm += OnCancel;
           menuObjects.Add(back);

           // Only the preset row starts selected.
           menuObjects[0].OnSelect();
           for (int i = 1; i < menuObjects.Count; i++)
           {
               menuObjects[i].OnDeselect();
           }
       }

       public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
       {
           spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
           // Both headings fade with the screen: a TransitionPosition of 0 draws them opaque and 1
           // draws them fully transparent.
           perroundtext.Draw(spriteBatch, new Color(255, 255, 255, (int)(byte)(255 * (1 - TransitionPosition))));
           endofgametext.Draw(spriteBatch, new Color(255, 255, 255, (int)(byte)(255 * (1 - TransitionPosition))));
           spriteBatch.End();
           base.Draw(gameTime, spriteBatch);
       }

       public override void HandleInput()
       {
           // Up and Down move the selection by one. Left and Right reach the selected option only
           // on a frame with no vertical move.
           int newSelected = SelectedIndex;
           if (InputManager.IsActionTriggered(InputAction.Down))
               newSelected += 1;
           else if (InputManager.IsActionTriggered(InputAction.Up))
               newSelected -= 1;
           else if (SelectedObject is MenuObject_option)
           {
               MenuObject_option option = (MenuObject_option)SelectedObject;
               if (InputManager.IsActionTriggered(InputAction.Left))
                   option.OnLeft(true);
               else if (InputManager.IsActionTriggered(InputAction.Right))
                   option.OnRight(true);
           }
           if (newSelected != SelectedIndex)
               SelectedIndex = newSelected;
           base.HandleInput();
       }

       void presetLeftSelect(object sender, EventArgs e)
       {
           ScoringPreset oldIndex = currentPreset;
           // Moving left from the first preset wraps around to Custom.
           if (currentPreset == 0)
           {
               currentPreset = ScoringPreset.Custom;
           }
           else
               currentPreset = currentPreset - 1;
           if (oldIndex != currentPreset)
           {
               SoundManager.PlaySound(GameSound.Select, false, "Default");
               preset.SelectLeft((int)currentPreset);
               for (int i = 0; i < 6; i++)
               {
                   // Each row jumps to the new preset's stored value so the display matches the
                   // table.
                   options[i].SelectIndex(presetScores[(int)currentPreset, i]);
               }
           }
       }

       void presetRightSelect(object sender, EventArgs e)
       {
           ScoringPreset oldIndex = currentPreset;
           // Moving right from Custom wraps around to Classic.
           if (currentPreset == ScoringPreset.Custom)
           {
               currentPreset = ScoringPreset.Classic;
           }
           else
               currentPreset = currentPreset + 1;
           if (oldIndex != currentPreset)
           {
               SoundManager.PlaySound(GameSound.Select, false, "Default");
               preset.SelectRight((int)currentPreset);
               for (int i = 0; i < 6; i++)
               {
                   options[i].SelectIndex(presetScores[(int)currentPreset, i]);
               }
           }
       }

       /// <summary>
       /// SelectedIndex - 1 maps the selected menu row to its column because the preset row sits at
       /// index 0; this handler is attached only to the six option rows. At 0 the decrement is
       /// undone, so nothing changes and no sound plays.
       /// </summary>
       void OptionLeft(object sender, EventArgs e)
       {
           int currValue = presetScores[(int)currentPreset, SelectedIndex - 1];
           currValue--;
           if (currValue < 0)
               currValue++;
           if (currValue != presetScores[(int)currentPreset, SelectedIndex - 1])
           {
               // CustomChoice runs before the write so the copy comes from the preset being edited
               // and the new value then lands in Custom's row. When Custom is already current, the
               // row is copied onto itself.
               CustomChoice(currentPreset);
               presetScores[(int)currentPreset, SelectedIndex - 1] = currValue;
               SoundManager.PlaySound(GameSound.Select, false, "Default");
               options[SelectedIndex - 1].SelectLeft(currValue);
           }
       }

       void OptionRight(object sender, EventArgs e)
       {
           int currValue = presetScores[(int)currentPreset, SelectedIndex - 1];
           currValue++;
           // Caps at 20: a value of 20 becomes 21 and is put back, leaving it unchanged.
           if (currValue >= 21)
               currValue--;
           if (currValue != presetScores[(int)currentPreset, SelectedIndex - 1])
           {
               CustomChoice(currentPreset);
               presetScores[(int)currentPreset, SelectedIndex - 1] = currValue;
               SoundManager.PlaySound(GameSound.Select, false, "Default");
               options[SelectedIndex - 1].SelectRight(currValue);
           }
       }

       /// <summary>
       /// Switches the preset row to Custom and overwrites Custom's whole row with previousPreset's
       /// row, discarding earlier custom values. The option rows are not refreshed because they
       /// already show those values.
       /// </summary>
       void CustomChoice(ScoringPreset previousPreset)
       {
           currentPreset = ScoringPreset.Custom;
           preset.SelectIndex((int)currentPreset);
           for (int i = 0; i < 6; i++)
           {
               presetScores[(int)currentPreset, i] = presetScores[(int)previousPreset, i];
           }
       }
   }
}
