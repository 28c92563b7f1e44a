/*
 * Popup shown when a round ends. The constructor ends the round for every player and picks a TIME
 * UP or ROUND OVER caption split across two texts. Update counts active time and, past 4000 ms,
 * loads a new player select screen. Pressing Ok jumps the clock to 3500 ms, cutting the remaining
 * wait to half a second.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Grand_Class_Melee {
    class RoundOverScreen : GameScreen{

        int timePassed;
        Vector2 roundPosition;
        Vector2 overPosition;
        MenuText round_text;
        MenuText over_text;

        public RoundOverScreen(List<Player> players,bool timeUp) {
            IsPopup = true;
            foreach(Player player in players) {
                player.EndRound();
            }
            TransitionOnTime = TimeSpan.FromSeconds(1.0);
            TransitionOffTime = TimeSpan.FromSeconds(1.0);
            roundPosition = new Vector2(Window.Width/2, Window.Height/2);
            overPosition = new Vector2(Window.Width/2, Window.Height/2);
            if(timeUp) {
                // Both halves sit at the screen center; the padding spaces keep the two words
                // apart so the pair reads as one phrase.
                round_text = new MenuText(roundPosition, 1f, Color.White, new string[] { "TIME    " });
                over_text = new MenuText(overPosition, 1f, Color.White, new string[] { "     UP!" });
            }
            else {
                round_text = new MenuText(roundPosition, 1f, Color.White, new string[] { "ROUND      " });
                over_text = new MenuText(overPosition, 1f, Color.White, new string[] { "      OVER!" });
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {
            if(IsActive) {
                // Only the milliseconds component of the frame time is added, which equals the
                // frame time for frames under one second.
                timePassed += gameTime.ElapsedGameTime.Milliseconds;
                if(timePassed > 4000) {
                    LoadingScreen.Load(false, null, new GameScreen[] { new PlayerSelectScreen(MainMenuScreen.battle) });
                }
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch) {
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha / 2, spriteBatch);
            spriteBatch.Begin( SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            Color color = new Color(255, 255, 255, (int)TransitionAlpha);
            // Squaring eases the slide: at transition position 0.5 each word is 64 px off, and at
            // 1 it is 256 px off.
            float pos = (float)Math.Pow(TransitionPosition,2);
            Vector2 round_position = Vector2.Zero;
            Vector2 over_position = Vector2.Zero;
            // While transitioning on, the words are offset to opposite sides; otherwise both are
            // offset upward by the same amount.
            if (ScreenState == ScreenState.TransitionOn) {
                round_position.X -= pos * 256;
                over_position.X += pos * 256;
            }
            else {
                round_position.Y -= pos * 256;
                over_position.Y -= pos * 256;
            }
            round_text.Draw(spriteBatch, round_position, color, -1);
            over_text.Draw(spriteBatch, over_position, color, -1);

            spriteBatch.End();
        }

        public override void HandleInput() {
            if( InputManager.IsActionTriggered(InputAction.Ok)){
                // Ok can only move the clock forward, so later presses leave it unchanged.
                if (timePassed < 3500) {
                    timePassed = 3500;
                }
            }
            base.HandleInput();
        }
    }
}
