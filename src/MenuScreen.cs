#region File Description
//-----------------------------------------------------------------------------
// MenuScreen.cs
//
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace Grand_Class_Melee
{
	/// <summary>
	/// Base class for screens that contain a menu of options. The user can
	/// move up and down to select an entry, or cancel to back out of the screen.
	/// </summary>
	internal class MenuScreen : GameScreen
	{
        #region Fields
			protected int nextScreenTimer = 0;
			protected GameScreen nextScreen;

			protected int selectedIndex = 0;
            protected List<MenuObject> menuObjects = new List<MenuObject>();
			bool displayName;
			MenuText titleText;

		    public int buffer;

		#endregion
		#region Properties
			public int SelectedIndex
			{
				get { return selectedIndex; }
				set 
				{ 
					if (selectedIndex != value) 
					{
						if (value < 0) 
						{
							// Wraps a single step past either end: -1 becomes Count - 1, and Count
							// becomes 0.
							value = value + menuObjects.Count;
						}
						else if (value >= menuObjects.Count) 
						{
							value = value - menuObjects.Count;
						}
						// Clamps larger jumps. With 4 entries, 9 wraps to 5 and clamps to 3. The
						// deselect, select and sound happen only when the index really changes.
						int temp = (int)MathHelper.Clamp(value, 0, menuObjects.Count - 1);
						if (temp != selectedIndex) 
						{
							menuObjects[selectedIndex].OnDeselect();
							selectedIndex = temp;
							menuObjects[selectedIndex].OnSelect();
							SoundManager.PlaySound(GameSound.Move,false, "Default");
						}
					}
				}
			}
			public MenuObject SelectedObject
			{
				// Null on an empty menu, which HandleInput checks before every action.
				get { return menuObjects.Count > 0 ? menuObjects[selectedIndex] : null; }
				set
				{
					if (menuObjects[selectedIndex] != value) 
					{
						int setIndex = -1;
						for (int i = 0; i < menuObjects.Count; i++) 
						{
							if (value == menuObjects[i]) 
							{
								setIndex = i;
								break;
							}
						}
						// A value not in the list leaves the selection unchanged.
						if (setIndex >= 0) 
						{
							this.SelectedIndex = setIndex;
						}
					}
				}
			}
			public Vector2 currentHeight
			{
				get 
				{
					Vector2 result = Vector2.Zero;
					foreach (MenuObject menuObject in menuObjects) 
					{
						// Total height, plus one buffer per entry. Three entries 40 tall with
						// buffer 10 give 150. X stays 0.
						result.Y += menuObject.Size.Y;
					}
					result.Y += menuObjects.Count * buffer;
					return result;
				}
			}
			#endregion

		#region Initialization

			/// <summary>
			/// Constructor.
			/// </summary>
			public MenuScreen(string screenName, bool displayName)
			{
				this.displayName = displayName;
				titleText = new MenuText(new Vector2(Window.Width / 2, 110), Fonts.scale_ScreenName, Color.White, screenName);
                TransitionOnTime = TimeSpan.FromSeconds(0.5);
                // Fades out faster (0.2 s) than it fades in (0.5 s).
                TransitionOffTime = TimeSpan.FromSeconds(0.2);
			}
		#endregion

        #region Update and Draw
            public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
			{
                int millsecs = gameTime.ElapsedGameTime.Milliseconds;
                #region Launch Next Screen
                    if (nextScreenTimer > 0) 
                    {
                        nextScreenTimer -= millsecs;
                        // Fires once as the countdown crosses zero, because the timer is not
                        // rechecked after it goes non-positive. This screen is not exited here.
                        if (nextScreenTimer <= 0) 
                        {
							if (nextScreen is PlayerSelectScreen) 
							{
								LoadingScreen.Load(false, null, nextScreen);
							}
							else 
							{
	                            ScreenManager.AddScreen(nextScreen);
							}
                        }
                    }
                #endregion
                
                #region Update each nested MenuEntry object.
					foreach (MenuObject menuObject in menuObjects) 
					{
						menuObject.Update(millsecs);
						// Copied before base.Update moves the transition, so the entries use the
						// previous frame's alpha.
						menuObject.TransitionAlpha = TransitionAlpha;
					}
                #endregion

                base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
			}
            
            public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
			{
				// Menu entries go in their own batch before the base batch. Deferred draws in call
				// order, so later entries overlap earlier ones.
				spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

				if (displayName) {
					titleText.Draw(spriteBatch, new Color(255,255,255,(int)TransitionAlpha));
				}
				foreach (MenuObject menuObject in menuObjects) 
				{
					if(menuObject.Enabled) 
					{
						// Unlike the base Draw, this passes raw milliseconds, not scaled by
						// Options.GameSpeed.
						menuObject.Draw(gameTime.ElapsedGameTime.Milliseconds, spriteBatch);
					}
				}

				spriteBatch.End();

                base.Draw(gameTime, spriteBatch);
			}
        #endregion
        #region Handle Input
			private void ConfirmSelected()
			{
				menuObjects[selectedIndex].OnConfirm();
			}

			public override void HandleInput()
			{
                // Each action is checked on its own, so several can fire in one call, in this
                // order.
                if (InputManager.IsActionTriggered(InputAction.Ok) && this.SelectedObject != null) {
					this.SelectedObject.OnConfirm();
				}
				if (InputManager.IsActionTriggered(InputAction.Left) && this.SelectedObject != null) {
					this.SelectedObject.OnLeft();
				}
				if (InputManager.IsActionTriggered(InputAction.Right) && this.SelectedObject != null) {
					this.SelectedObject.OnRight();
				}
				if ((InputManager.IsActionTriggered(InputAction.ExitGame)) || 
					(InputManager.IsActionTriggered(InputAction.Cancel))) 
				{
					OnCancel();
				}
				base.HandleInput();
			}

		    /// <summary>
		    /// Handler for when the user has cancelled the menu.
		    /// </summary>
		    protected virtual void OnCancel()
		    {
				SoundManager.PlaySound(GameSound.Back, false, "Default");
				// Fades out over the 0.2 s TransitionOffTime before removal.
				this.ExitScreen();
		    }
		    /// <summary>
		    /// Helper overload makes it easy to use OnCancel as a MenuEntry event handler.
		    /// </summary>
		    protected void OnCancel(object sender, EventArgs e)
		    {
		    	OnCancel();
		    }
		#endregion
	}
}
