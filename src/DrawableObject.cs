/*
 * Adds visibility, a tint colour and a fade alpha on top of GameObject, with an empty Draw for
 * subclasses to override. DrawColor merges the tint with TransitionAlpha so drawing code gets one
 * faded colour.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Grand_Class_Melee
{
    public class DrawableObject : GameObject, Drawable
    {
        protected bool visible;
        public bool Visible
        {
            get { return visible; }
            // Raises VisibleChanged on every assignment, even when the value is unchanged.
            set
            {
                visible = value;
                if (VisibleChanged != null)
                    VisibleChanged(this, EventArgs.Empty);
            }
        }
        public event EventHandler<EventArgs> VisibleChanged;

        private Color color = Color.White;
        public virtual Color Color
        {
            get { return color; }
            set { color = value; }
        }
        public Color DrawColor
        {
            get
            {
                Color drawColor = color;
                // The lower alpha wins: a tint with alpha 200 under TransitionAlpha 128 draws at
                // 128.
                drawColor.A = Math.Min(TransitionAlpha, drawColor.A);
                return drawColor;
            }
        }
        public byte TransitionAlpha { get; set; }

        public DrawableObject(string name)
            : base(name)
        {
            visible = true;
            // 255 means no fade, so DrawColor starts equal to the tint.
            TransitionAlpha = 255;
        }

        public virtual void Draw(int elapsedTime, SpriteBatch spriteBatch)
        {
        }
    }

}
