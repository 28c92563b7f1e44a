/*
 * Draws a small bar over a player after each health change. HealthChange sets the segment widths
 * and starts a timed sequence. Update moves it through a fade in, a shrinking lost-health segment,
 * a hold and a fade out. Draw maps the bar into screen space while the timer is positive. The
 * three rectangles are offsets from the player, 32 units wide and centred on its x with X = -16.
 * The bar shows health as a share of the stamina value passed in.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

namespace Grand_Class_Melee
{
    public class PlayerHealthbar
    {
        Texture2D blank = ScreenManager.blankTexture;
        /// <summary>
        /// Black strip spanning the full 32-unit width of the bar.
        /// </summary>
        Rectangle staminaRectangle = new Rectangle(-16, 0, 32, 2);
        Color staminaColor = new Color(0, 0, 0);
        Rectangle currentHealthRectangle = new Rectangle(-16, 0, 32, 2);
        Color currentHealthColor = new Color(255, 0, 0);
        /// <summary>
        /// Segment for the health just lost. It sits right after the current health segment and
        /// shrinks during the HealthChange phase.
        /// </summary>
        Rectangle previousHealthRectangle = new Rectangle(-16, 0, 32, 2);
        Color previoustHealthColor = new Color(255, 255, 255);

        /// <summary>
        /// Phase lengths, in the same units as Update's elapsedTime.
        /// </summary>
        int fadeInTime = 50;
        int healthChangeTime = 400;
        int endingTime = 300;
        int fadeOutTime = 200;

        enum HealthBarState
        {
            FadeIn,
            HealthChange,
            Ending,
            FadeOut
        }

        HealthBarState state;
        int timer = -1;
        double previousHealth;
        double currentHealth;
        double previousStamina;
        double currentStamina;
        double initialWidth;
        double endingWidth;

        public void HealthChange(double previousHealth, double currentHealth, double previousStamina, double currentStamina)
        {
            this.previousHealth = previousHealth;
            this.currentHealth = currentHealth;
            this.previousStamina = previousStamina;
            this.currentStamina = currentStamina;
            this.timer = this.fadeInTime;
            this.state = HealthBarState.FadeIn;
            // Widths are health over stamina, scaled to 32 units. For example, health going from
            // 80 to 60 with stamina 100 gives 25.6 and 19.2. The current segment is then 19 wide,
            // and the lost segment starts at 19 - 16 = 3 and is 6 wide. Only the ending width is
            // clamped at zero.
            this.initialWidth = (previousHealth / previousStamina) * 32;
            this.endingWidth = Math.Max(0, (currentHealth / currentStamina) * 32);
            this.currentHealthRectangle.Width = (int)this.endingWidth;
            this.previousHealthRectangle.X = (int)this.endingWidth - 16;
            this.previousHealthRectangle.Width = (int)(this.initialWidth - this.endingWidth);
            // All alphas start at zero for the fade in. The lost segment starts red so it matches
            // the current health until HealthChange turns it white.
            this.currentHealthColor.A = 0;
            this.previoustHealthColor = new Color(255, 0, 0, 0);
            this.staminaColor.A = 0;
        }

        public void Update(int elapsedTime)
        {
            // A new bar's timer starts below zero, as does one whose last phase has run, so
            // Update does nothing more and Draw hides the bar until the next HealthChange.
            if (timer >= 0)
            {
                this.timer -= elapsedTime;
                byte currentAlpha = 0;
                switch (this.state)
                {
                    case HealthBarState.FadeIn:
                        if (this.timer > 0)
                        {
                            // Alpha rises as the timer falls. With 25 of 50 left it is 255 -
                            // 127.5, cast to 127.
                            currentAlpha = (byte)(255 - (((float)this.timer / (float)this.fadeInTime) * 255));
                            this.currentHealthColor.A = currentAlpha;
                            this.previoustHealthColor.A = currentAlpha;
                            this.staminaColor.A = currentAlpha;
                        }
                        else
                        {
                            // Entering HealthChange restarts the timer at healthChangeTime and
                            // sets full opacity, with the lost segment now white.
                            this.state = HealthBarState.HealthChange;
                            this.timer = this.healthChangeTime;
                            this.currentHealthColor.A = 255;
                            this.previoustHealthColor = new Color(255, 255, 255);
                            this.staminaColor.A = 255;
                        }
                        break;
                    case HealthBarState.HealthChange:
                        if (this.timer > 0)
                        {
                            // Progress runs from 1 down to 0, so the lost segment shrinks toward
                            // the current health edge. With 6.4 units lost and 200 of 400 left, it
                            // is 3 wide.
                            double healthChangeProgress = (float)this.timer / (float)this.healthChangeTime;
                            this.previousHealthRectangle.Width = (int)((this.initialWidth - this.endingWidth) * healthChangeProgress);
                        }
                        else
                        {
                            // When health is zero or less, the hold is skipped and the bar fades
                            // out directly.
                            if (currentHealth <= 0)
                            {
                                this.state = HealthBarState.FadeOut;
                                this.timer = this.fadeOutTime;
                            }
                            else
                            {
                                this.state = HealthBarState.Ending;
                                this.timer = this.endingTime;
                            }
                        }
                        break;
                    case HealthBarState.Ending:
                        if (this.timer <= 0)   
                        {
                            this.state = HealthBarState.FadeOut;
                            this.timer = this.fadeOutTime;
                        }
                        break;
                    case HealthBarState.FadeOut:
                        if (this.timer > 0)
                        {
                            // Alpha falls with the timer; 100 of 200 left gives 127. Once the
                            // timer passes zero no new phase starts, and Draw stops showing the
                            // bar.
                            currentAlpha = (byte)(((float)this.timer / (float)this.fadeOutTime) * 255);
                            this.currentHealthColor.A = currentAlpha;
                            this.previoustHealthColor.A = currentAlpha;
                            this.staminaColor.A = currentAlpha;
                        }
                        break;
                    default:
                        return;
                }
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector3 playerPosition, Rectangle zoom)
        {
            // Each phase transition starts a new positive timer, so this check holds through every
            // phase and fails only after the fade out.
            if (this.timer > 0)
            {
                // The scale from world units to pixels is the window size over the zoom rectangle
                // size. For example, a 1280-wide window showing a 640-wide zoom gives 2, so the
                // 32-unit bar becomes 64 pixels.
                Vector2 cameraScale = new Vector2(Window.Width / (float)zoom.Width, Window.Height / (float)zoom.Height);

                float previousZoomX = zoom.X;
                float previousZoomY = zoom.Y;

                // Calculates the stamina bar position and size
                Rectangle staminaBarRectangle = this.staminaRectangle;
                // Rectangle is a struct, so these offsets change a local copy and the stored
                // relative rectangles stay as they are for the next frame. The bar's y is the
                // player's Y plus Z, minus 28.
                staminaBarRectangle.X += (int)playerPosition.X;
                staminaBarRectangle.Y += (int)playerPosition.Y + (int)playerPosition.Z - 28;

                // Calculates the health bar position and size
                Rectangle healthBarRectangle = this.currentHealthRectangle;
                healthBarRectangle.X += (int)playerPosition.X;
                healthBarRectangle.Y += (int)playerPosition.Y + (int)playerPosition.Z - 28;

                // Calculates the previous health bar position and size during the change phase
                Rectangle previousHealthBarRectangle = this.previousHealthRectangle;
                previousHealthBarRectangle.X += (int)playerPosition.X;
                previousHealthBarRectangle.Y += (int)playerPosition.Y + (int)playerPosition.Z - 28;

                Rectangle staminaRect = staminaBarRectangle;
                // Each segment subtracts the zoom origin and then scales, using the same transform
                // for all three.
                staminaRect.X = (int)((staminaRect.X - previousZoomX) * cameraScale.X);
                staminaRect.Y = (int)((staminaRect.Y - previousZoomY) * cameraScale.Y);
                staminaRect.Width = (int)(staminaRect.Width * cameraScale.X);
                staminaRect.Height = (int)(staminaRect.Height * cameraScale.Y);
                spriteBatch.Draw(this.blank, staminaRect, null, this.staminaColor, 0, Vector2.Zero, SpriteEffects.None, 0.7f);

                Rectangle healthRect = healthBarRectangle;
                healthRect.X = (int)((healthRect.X - previousZoomX) * cameraScale.X);
                healthRect.Y = (int)((healthRect.Y - previousZoomY) * cameraScale.Y);
                healthRect.Width = (int)(healthRect.Width * cameraScale.X);
                healthRect.Height = (int)(healthRect.Height * cameraScale.Y);
                spriteBatch.Draw(this.blank, healthRect, null, this.currentHealthColor, 0, Vector2.Zero, SpriteEffects.None, 0.69f);

                Rectangle previousHealthRect = previousHealthBarRectangle;
                previousHealthRect.X = (int)((previousHealthRect.X - previousZoomX) * cameraScale.X);
                previousHealthRect.Y = (int)((previousHealthRect.Y - previousZoomY) * cameraScale.Y);
                previousHealthRect.Width = (int)(previousHealthRect.Width * cameraScale.X);
                previousHealthRect.Height = (int)(previousHealthRect.Height * cameraScale.Y);
                spriteBatch.Draw(this.blank, previousHealthRect, null, this.previoustHealthColor, 0, Vector2.Zero, SpriteEffects.None, 0.68f);

            }
        }
    }
}
