/*
 * An end-of-demo screen draws two background halves and scrolls a strip of eight screenshot tiles,
 * cut from the quadrants of two sampler textures, one pixel left per update with wraparound. Ok,
 * Cancel or ExitGame opens an "Abandon game?" box, and accepting it returns to the main menu.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Grand_Class_Melee
{
   class DemoScreen : MenuScreen
   {
       Texture2D texture1;
       Texture2D texture2;
       Texture2D back1, back2;
       Point imageSize;
       int screenShotCount;
       List<Vector2> vectors = new List<Vector2>();

       public DemoScreen() : base("Demo Over", false)
       {
           // Eight tiles: four quadrants from each of the two sampler textures.
           screenShotCount = 8;
           IsPopup = false;
       }

       public override void LoadContent(ContentManager content)
       {
           // Without a ContentManager from the caller, a new one rooted at "Content" is created.
           if (content == null)
               content = new ContentManager(ScreenManager.Game.Services, "Content");

           back1 = content.Load<Texture2D> ("Textures/Menu/demo_left");
           back2 = content.Load<Texture2D> ("Textures/Menu/demo_right");
           texture1 = content.Load<Texture2D>("Textures/Menu/demo_sampler_01");
           texture2 = content.Load<Texture2D>("Textures/Menu/demo_sampler_02");

           BlendState = BlendState.NonPremultiplied;

           // Tiles are an eighth of texture1's size, so each half-size quadrant is drawn at a
           // quarter scale.
           imageSize = new Point(texture1.Width/8, texture1.Height/8);
           // Tiles start 10 pixels apart at a quarter of the window height.
           for (int i = 0; i < screenShotCount; i++)
               vectors.Add(new Vector2(i * (imageSize.X + 10), Window.Height / 4));

           base.LoadContent(content);
       }

       public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
       {
           for (int i = 0; i < screenShotCount; i++)
           {
               Vector2 newVect = vectors[i];
               newVect.X -= 1;
               // A tile passing x 0 jumps to the end of the strip at 8 × (width + 10). With
               // 100-pixel tiles that is 880, one slot past the tile that started at 770.
               if (newVect.X < 0)
                   newVect.X = screenShotCount * (imageSize.X + 10);
               vectors[i] = newVect;
           }
           base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
       }

       public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
       {
           int i;
           spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
           Rectangle left = new Rectangle(0,0,Window.Width/2,Window.Height);
           Rectangle right = new Rectangle(Window.Width/2, 0 ,Window.Width/2, Window.Height);

           Color currColor = Color.White;
           currColor.A = TransitionAlpha;
           spriteBatch.Draw(back1, left, currColor);
           spriteBatch.Draw(back2, right, currColor);

           for (i = 0; i < screenShotCount; i++)
           {
               currColor.A = TransitionAlpha;
               Rectangle draw = new Rectangle((int)vectors[i].X, (int)vectors[i].Y, imageSize.X, imageSize.Y);
               // i mod 2 picks the column and (i mod 4) / 2 the row, so tiles 0 to 3 and 4 to 7
               // each cover the four quadrants of one texture. The rectangle uses texture1's size
               // for texture2 as well, so both need the same dimensions.
               Rectangle sample = new Rectangle(texture1.Width/2 * (i%2), texture1.Height/2 * ((i%4)/2), texture1.Width/2, texture1.Height/2);
               // The part left of imageSize.X is cut off and the source is trimmed by the same
               // share. For example, a 100-pixel tile at x 40 loses 60 pixels and draws from x 100
               // with width 40.
               if (draw.X < imageSize.X)
               {
                   int greater = imageSize.X - draw.X;
                   draw.X += greater;
                   draw.Width -= greater;
                   sample.X += greater * (texture1.Width/2) / (imageSize.X);
                   sample.Width -= greater * (texture1.Width/2) / (imageSize.X);
               }
               else if (draw.X > Window.Width)
               {
                   continue;
               }
               else if(draw.X > Window.Width - imageSize.X)
               {
                   // Trims the part past Window.Width − imageSize.X in the same way.
                   int greater = draw.X - Window.Width + imageSize.X;
                   draw.Width -= greater;
                   sample.Width -= greater * (texture1.Width/2) / (imageSize.X);
               }
               // Shifting every tile left by half a tile makes the visible strip run from
               // imageSize.X / 2 to Window.Width − imageSize.X / 2.
               draw.X -= imageSize.X / 2;
               spriteBatch.Draw((i <= 3 ? texture1 : texture2), draw, sample, currColor);
           }
           spriteBatch.End();
           base.Draw(gameTime, spriteBatch);
       }

       public override void HandleInput()
       {
           // Ok and Cancel are read only while the screen is active, but ExitGame below is read
           // regardless.
           if (IsActive)
           {
               if (InputManager.IsActionTriggered(InputAction.Ok))
               {
                   SoundManager.PlaySound(GameSound.Select, false, "Default");
                   MessageBoxScreen messageBox = new MessageBoxScreen("Abandon game?", true, true, "", default(Color));
                   messageBox.Accepted += ConfirmExitMessageBoxAccepted;
                   ScreenManager.AddScreen(messageBox);
               }
               else if (InputManager.IsActionTriggered(InputAction.Cancel))
               {
                   SoundManager.PlaySound(GameSound.Back, false, "Default");
                   MessageBoxScreen messageBox = new MessageBoxScreen("Abandon game?", true, true, "", default(Color));
                   messageBox.Accepted += ConfirmExitMessageBoxAccepted;
                   ScreenManager.AddScreen(messageBox);
               }
           }

           if (InputManager.IsActionTriggered(InputAction.ExitGame))
           {
               MessageBoxScreen messageBox = new MessageBoxScreen("Abandon game?", true, true, "", default(Color));
               messageBox.Accepted += ConfirmExitMessageBoxAccepted;
               ScreenManager.AddScreen(messageBox);
           }
       }

       /// <summary>
       /// Switches the music, clears input state and loads the background and main menu screens.
       /// </summary>
       void ConfirmExitMessageBoxAccepted(object sender, EventArgs e)
       {
           SoundManager.ChangeSong(GameMusic.MainTheme);
           InputManager.Reset();
           LoadingScreen.Load(false, null, new GameScreen[] { new BackgroundScreen(), new MainMenuScreen() });
       }
   }
}
