/*
 * Builds the main menu screen from layered background pieces, a pulsing spotlight, the version
 * text and the logo, plus an early-access label in beta builds. SpotLight stretches its left and
 * right textures over the two halves of the window and swings their alpha between 255 and 165, one
 * step per update.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Grand_Class_Melee
{
    class SpotLight : DrawableObject
    {
        private Texture2D leftSpot;
        private Texture2D rightSpot;
        private Rectangle leftRectangle;
        private Rectangle rightRectangle;

        /// <summary>
        /// Current opacity of both spots; alphaStep is +1 or −1 and sets the direction of the
        /// pulse.
        /// </summary>
        private byte alpha;
        private int alphaStep;

        private Color color;

        public SpotLight() : base("Spotlight"){}

        public override void LoadContent(ContentManager content)
        {
            leftSpot = content.Load<Texture2D>("Textures/Menu/spotlight_left");
            rightSpot = content.Load<Texture2D>("Textures/Menu/spotlight_right");

            color = Color.White;

            base.LoadContent(content);
        }

        public override void Initialize()
        {
            // Sized from the window when Initialize runs; a later change in window size is not
            // picked up here.
            leftRectangle = new Rectangle(0, 0, Window.Width / 2, Window.Height);
            rightRectangle = new Rectangle(Window.Width / 2, 0, Window.Width / 2, Window.Height);

            alpha = 255;
            alphaStep = -1;

            base.Initialize();
        }

        public override void Update(int elapsedTime)
        {
            // The step is cast to a byte, so −1 becomes 255 and the byte addition wraps: 255 + 255
            // gives 254. A full cycle, 255 down to 165 and back, takes 180 updates whatever the
            // elapsed time.
            alpha += (byte)alphaStep;

            if (alpha == 255)
            {
                alphaStep = -1;
            }
            if (alpha == 165)
            {
                alphaStep = 1;
            }
            color.A = alpha;

            base.Update(elapsedTime);
        }

        public override void Draw(int elapsedTime, SpriteBatch spriteBatch)
        {
            // Both halves are drawn at layer depth 0.9 with the same pulsing color.
            spriteBatch.Draw(leftSpot, leftRectangle, null, color, 0f, Vector2.Zero, SpriteEffects.None, 0.9f);
            spriteBatch.Draw(rightSpot, rightRectangle, null, color, 0f, Vector2.Zero, SpriteEffects.None, 0.9f);

            base.Draw(elapsedTime, spriteBatch);
        }
    }

    class NewMainMenuScreen : NewMenuScreen
    {
        private BackgroundOverlay overlay;

        public NewMainMenuScreen()
            : base("Main Menu", false)
        {
            AddObject(new BackgroundBrick());
            AddObject(overlay = new BackgroundOverlay());
            AddObject(new BackgroundFrame());
            AddObject(new SpotLight());
            AddObject(new VersionText());
            AddObject(new GCMLogo());
            // The early-access label is added only when the beta flag is set.
            if (GrandClassGame.isBeta)
            {
                AddObject(new EarlyAccessText());
            }
        }
    }
}
