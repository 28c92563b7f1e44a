/*
 * Shows a series of full-screen pictures and lets the player page through them. Each picture is
 * split into a left and a right texture, drawn on the two halves of the window. LoadContent fills
 * one array with all left halves followed by all right halves, and Draw picks the pair for
 * CurrentImage. HandleInput moves CurrentImage while keeping it inside the list, and leaves the
 * screen when Ok passes the last picture or Cancel passes the first.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Grand_Class_Melee
{
    class ImageMenuScreen : MenuScreen
    {
        private Texture2D[] textures;
        private string[] imageName;
        private int currentImage = 0;

        public virtual int CurrentImage
        {
            get { return currentImage; }
            set { currentImage = value; }
        }

        public ImageMenuScreen(string screenName, params string[] imageName) : base(screenName, true)
        {
            this.IsPopup = false;
            this.imageName = imageName;
            // Twice the name count: index j holds the left half of image j and index j +
            // imageName.Length holds its right half, so with three names the right half of image 1
            // is at 4.
            textures = new Texture2D[imageName.Length*2];
        }

        public override void LoadContent(ContentManager content)
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            
           
                for (int j = 0; j < imageName.Length; j++)
                {
                    textures[j] = content.Load<Texture2D>("Textures/Menu/" + imageName[j] + "_left");
                    textures[j + imageName.Length] = content.Load<Texture2D>("Textures/Menu/" + imageName[j] + "_right");
                }
                
            
            this.BlendState = BlendState.NonPremultiplied;
            
            base.LoadContent(content);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            Rectangle imageLeft = new Rectangle(0, 0, Window.Width/2, Window.Height);
            Rectangle imageRight = new Rectangle(Window.Width/2, 0, Window.Width/2, Window.Height);
            Color fadeColor = Color.White;
            // Only the alpha follows TransitionAlpha, so both halves fade with the screen under
            // the non-premultiplied blend.
            fadeColor.A = TransitionAlpha;
            spriteBatch.Draw(textures[CurrentImage], imageLeft, fadeColor);
            spriteBatch.Draw(textures[CurrentImage + imageName.Length], imageRight, fadeColor);

            spriteBatch.End();
            
            // Draw the menu.
            base.Draw(gameTime, spriteBatch);
        }

        public override void HandleInput()
        {
            if (IsActive)
            {
                // Each branch steps CurrentImage and undoes the step if it left the range 0 to
                // imageName.Length - 1; for Right and Left the sound plays only when the picture
                // really changed. Right and Left need at least two pictures, while Ok and Cancel
                // work with one and then exit at once.
                if (imageName.Length > 1 && InputManager.IsActionTriggered(InputAction.Right))
                {
                    CurrentImage++;
                    if (CurrentImage >= imageName.Length)
                        CurrentImage--;
                    else
                        SoundManager.PlaySound(GameSound.Select, false);
                }
                else if (imageName.Length > 1 && InputManager.IsActionTriggered(InputAction.Left))
                {
                    CurrentImage--;
                    if (CurrentImage < 0)
                        CurrentImage++;
                    else
                        SoundManager.PlaySound(GameSound.Back, true);
                }
                else if (InputManager.IsActionTriggered(InputAction.Ok))
                {
                    SoundManager.PlaySound(GameSound.Select, false);
                    CurrentImage++;
                    // Ok on the last picture, for example index 2 of three, steps to 3, falls back
                    // to 2 and closes the screen.
                    if (CurrentImage >= imageName.Length)
                    {
                        CurrentImage--;
                        ExitScreen();
                    }
                }
                else if (InputManager.IsActionTriggered(InputAction.Cancel))
                {
                    SoundManager.PlaySound(GameSound.Back, false);
                    CurrentImage--;
                    if (CurrentImage < 0)
                    {
                        CurrentImage++;
                        ExitScreen();
                    }
                }
            }

            // This check sits outside the IsActive test, so ExitGame closes this screen even when
            // it is not active.
            if (InputManager.IsActionTriggered(InputAction.ExitGame))
            {
                ExitScreen();
            }
        }
    }
}
