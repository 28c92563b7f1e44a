/*
 * Shows the names of a primary and a secondary ability under fixed labels, briefly highlighting a
 * name when it changes. SetPrimary and SetSecondary swap in the new text, switch to the bright
 * font, shrink the text to fit a 166-pixel width and start a countdown. Update counts each
 * countdown down by elapsed time and restores the normal font when it runs out. Draw fades all
 * four texts with the menu's transition alpha.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Grand_Class_Melee
{
    class MenuObject_abilitytext : MenuObject
    {
        MenuText primary_name, primary;
        MenuText secondary_name, secondary;

        /// <summary>
        /// Remaining highlight time for the primary name; zero or less means the normal font is in
        /// use.
        /// </summary>
        int p_timer;
        int s_timer;

        public void SetPrimary(string name)
        {
            // Setting the same name again does nothing, so the highlight only restarts on a real
            // change.
            if (name != primary.Text[0])
            {
                primary.SingleText = name;

                p_timer = 40;

                primary.Font = Fonts.Font_Bright;

                float scale = Fonts.scale_PlayerMenu_PrimaryName;
                // Width is measured with the normal font at the name scale. Example: a string 400
                // wide at scale 0.5 is 200 wide, which is over 166, so the scale becomes 0.5 × 166
                // / 200 = 0.415 and the drawn width is 166.
                if (Fonts.Font.MeasureString(name).X * Fonts.scale_PlayerMenu_PrimaryName > 166)
                {
                    scale *= 166 / (Fonts.Font.MeasureString(name).X * Fonts.scale_PlayerMenu_PrimaryName);
                }
                primary.Scale = scale;
            }
        }

        public void SetSecondary(string name)
        {
            if (name != secondary.Text[0])
            {
                secondary.SingleText = name;

                s_timer = 40;

                secondary.Font = Fonts.Font_Bright;

                // Uses the same base scale and width limit as the primary name.
                float scale = Fonts.scale_PlayerMenu_PrimaryName;
                if (Fonts.Font.MeasureString(name).X * Fonts.scale_PlayerMenu_PrimaryName > 166)
                {
                    scale *= 166 / (Fonts.Font.MeasureString(name).X * Fonts.scale_PlayerMenu_PrimaryName);
                }
                secondary.Scale = scale;
            }
        }

        public MenuObject_abilitytext(Vector2 position)
            : base(position)
        {

            primary_name = new MenuText(new Vector2(position.X - 75, position.Y+42), Fonts.scale_PlayerMenu_PrimaryName, Color.White, true, "Primary");

            primary = new MenuText(new Vector2(position.X, position.Y + 78), Fonts.scale_PlayerMenu_PrimaryName, Color.White, "-");

            secondary_name = new MenuText(new Vector2(position.X - 75, position.Y + 92), Fonts.scale_PlayerMenu_PrimaryName, Color.White, true, "Secondary");

            secondary = new MenuText(new Vector2(position.X, position.Y + 128), Fonts.scale_PlayerMenu_PrimaryName, Color.White, "-");
        }

        public override void Update(int elapsedTime)
        {
            if (p_timer > 0)
            {
                p_timer -= elapsedTime;
                // The font is reset only on the update that takes the timer to zero or below;
                // later updates skip the block because the timer is no longer positive.
                if (p_timer <= 0)
                {
                    primary.Font = Fonts.Font;
                }
            }

            if (s_timer > 0)
            {
                s_timer -= elapsedTime;
                if (s_timer <= 0)
                {
                    secondary.Font = Fonts.Font;
                }
            }


            base.Update(elapsedTime);
        }

        public override void Draw(int elapsedTime, SpriteBatch spriteBatch)
        {
            Color c0 = primary_name.Color;
            Color c1 = primary.Color;
            Color c2 = secondary_name.Color;
            Color c3 = secondary.Color;
            // Each text keeps its own alpha but never exceeds the transition alpha, so it fades in
            // and out with the menu.
            c0.A = Math.Min(c0.A, TransitionAlpha);
            c1.A = Math.Min(c1.A, TransitionAlpha);
            c2.A = Math.Min(c2.A, TransitionAlpha);
            c3.A = Math.Min(c3.A, TransitionAlpha);

            primary_name.Draw(spriteBatch, c0);
            primary.Draw(spriteBatch, c1);
            secondary_name.Draw(spriteBatch, c2);
            secondary.Draw(spriteBatch, c3);

            base.Draw(elapsedTime, spriteBatch);
        }

        protected internal override void OnSelect()
        {
            // Selection only toggles Enabled; what that changes is decided by the base class.
            Enabled = true;
            base.OnSelect();
        }

        protected internal override void OnDeselect()
        {
            Enabled = false;
            base.OnDeselect();
        }
    }
}
