/*
 * Draws a line of text anchored at a point, with left, centre or right justification and an
 * optional pulsing scale. The Justified setter measures the text and moves the origin so the
 * anchor falls at the chosen edge and the vertical middle. The pulsing constructor makes Update
 * swing Scale along a sine wave. VersionText places the game version near the bottom-right corner.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Grand_Class_Melee
{
    class TextObject : DrawableObject
    {
        public virtual string Text { get; set; }
        public SpriteFont Font { get; set; }
        public Vector2 Position { get; set; }
        private Justified justified;
        public Justified Justified
        {
            get { return justified; }
            set
            {
                justified = value;
                // Measures with Fonts.Font at scale 1, not the Font property; Text must be set
                // first, and Justified reassigned after changing Text, since the origin is not
                // recomputed otherwise.
                Vector2 size = Fonts.Font.MeasureString(Text);
                origin.Y = size.Y / 2;
                switch (Justified)
                {
                    case Justified.left:
                        origin.X = 0;
                        break;
                    case Justified.center:
                         // For text measuring 200 by 40, centre justification gives origin (100,
                         // 20), so Position marks the text's middle.
                         origin.X = size.X / 2;
                        break;
                    case Justified.right:
                        origin.X = size.X;
                        break;
                }
            }
        }
        private float rotation;
        public float Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }
        private Vector2 origin = Vector2.Zero;
        public Vector2 Origin
        {
            get { return origin; }
            set { origin = value; }
        }

        private float scale = 1;
        public float Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        private bool pulsing;
        private int pulseTime;
        private int pulseTimer;
        /// <summary>
        /// These fields are set only by the pulsing constructor; the other leaves pulsing false, so
        /// Update never changes Scale.
        /// </summary>
        private float baseScale;
        private float pulseStrength;


        /// <summary>
        /// pulseTime must be positive, since Update divides by it and takes the remainder by it.
        /// </summary>
        public TextObject(string text, Vector2 position, Justified justified, float scale, int pulseTime, float pulseStrength) 
            : base(text)
        {
            pulsing = true;
            this.pulseTime = pulseTime;
            baseScale = scale;
            this.pulseStrength = pulseStrength;
            Text = text;
            Font = Fonts.Font;
            Position = position;
            Justified = justified;
            Scale = scale;
        }
        public TextObject(string text, Vector2 position, Justified justified, float scale = 0.2f)
            : base(text)
        {
            Text = text;
            Font = Fonts.Font;
            Position = position;
            Justified = justified;
            Scale = scale;
        }

        public override void Update(int elapsedTime)
        {
            if (pulsing)
            {
                // The remainder keeps the timer within one period, so long frames keep the phase
                // inside the cycle.
                pulseTimer += elapsedTime;
                pulseTimer %= pulseTime;
                
                // temp runs from 0 to 2, so Scale ranges from baseScale to baseScale + 0.2 *
                // pulseStrength; with a 1000 ms period at 250 ms, sin gives 1 and temp 2, so base
                // 0.2 with strength 1 yields 0.4.
                float temp = (float)Math.Sin(((float)pulseTimer / (float)pulseTime) * 2 * Math.PI) + 1;
                Scale = baseScale + temp * pulseStrength * 0.1f;
            }
            base.Update(elapsedTime);
        }

        public override void Draw(int elapsedTime, SpriteBatch spriteBatch)
        {
            // Skipped when Font is null; scale and rotation apply about origin, so the justified
            // anchor stays at Position.
            if(Font != null)
                spriteBatch.DrawString(Font, Text, Position, DrawColor, Rotation, origin, Scale, SpriteEffects.None, 0);
            base.Draw(elapsedTime, spriteBatch);
        }
    }

    class VersionText : TextObject
    {
        /// <summary>
        /// Right-justified, so the text ends 50 pixels from the right edge and is centred 70 pixels
        /// above the bottom.
        /// </summary>
        public VersionText() :
            base("V" + GrandClassGame.Version, new Vector2(Window.Width - 50, Window.Height - 70), 
            Justified.right, 0.2f)
        {
        }
    }

}
