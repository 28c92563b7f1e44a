/*
 * Draws a team-choice tile as three 88 by 88 layers taken from one texture: the base sprite from
 * MenuObject_texture, a selection frame and a tinted recolour layer. Update, Draw, fade alpha,
 * select and deselect are forwarded to all three, and the frame and recolour are drawn over the
 * base in that order.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Grand_Class_Melee
{
    class MenuObject_teamselect:MenuObject_texture
    {
        Sprite recolour;
        Sprite selectframe;
        /// <summary>
        /// Stores the tint given to the constructor; here only the recolour sprite's Color is set
        /// from it.
        /// </summary>
        public Color OverlayColor { get; set; }
        

        public override byte TransitionAlpha
        {
            get
            { return base.TransitionAlpha; }
            // Pushes the fade alpha to both overlay sprites as well, so the three layers fade
            // together.
            set
            {
                recolour.TransitionAlpha = value;
                selectframe.TransitionAlpha = value;
                base.TransitionAlpha = value;
                
            }
        }
        /// <summary>
        /// Passes a null overlay texture, so the base builds a plain sprite; each layer uses
        /// different frame positions on the same texture.
        /// </summary>
        public MenuObject_teamselect(Texture2D texture, Vector2 position, Color color):
            base(texture, null, new Point(88,88), position, new Animation[]{
                    new Animation("Idle", new Point(0,1)),
                    new Animation("Select", new Point(1,1))
            })
        {
            selectframe = new Sprite(texture, new Point(88, 88), new Vector3(position, 0), new Animation[]
            {
                new Animation("Idle", new Point(2,0)),
                new Animation("Select", new Point(0,0), new Point(1,0), false),
                new Animation("SelectIdle", new Point(1,0))
            });
            selectframe.PlayAnimation("Idle");

            


            recolour = new Sprite(texture, new Point(88, 88), new Vector3(position, 0), new Animation[]
            {
                new Animation("Idle", new Point(0,2)),
                new Animation("Select", new Point(1,2))
            });
            recolour.PlayAnimation("Idle");
            recolour.Color = color;
            OverlayColor = color;
        }

        public override void Update(int elapsedTime)
        {
            selectframe.Update(elapsedTime);
            recolour.Update(elapsedTime);
            base.Update(elapsedTime);
        }

        public override void Draw(int elapsedTime, SpriteBatch spriteBatch)
        {
            base.Draw(elapsedTime, spriteBatch);
            selectframe.Draw(elapsedTime, spriteBatch);
            recolour.Draw(elapsedTime, spriteBatch);
        }

        protected internal override void OnDeselect()
        {
            // Skips the overlays if they are not yet created, so that only the base handling runs.
            if (selectframe != null && recolour != null)
            {
                selectframe.ResetAnimation();
                selectframe.PlayAnimation("Idle");
                recolour.ResetAnimation();
                recolour.PlayAnimation("Idle");
            }
            base.OnDeselect();
        }

        protected internal override void OnSelect()
        {
            if (selectframe != null && recolour != null)
            {
                selectframe.ResetAnimation();
                selectframe.PlayAnimation("Select");
                recolour.ResetAnimation();
                recolour.PlayAnimation("Select");
            }
            base.OnSelect();
        }
    }
}
