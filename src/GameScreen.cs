using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Collections.Generic;

namespace Grand_Class_Melee
{
	/// <summary>
	/// Each screen moves TransitionPosition between 1 (fully off) and 0 (fully on), and its drawn
	/// objects take their alpha from that position.
	/// </summary>
	public abstract class GameScreen
	{
		#region Fields

		private System.TimeSpan transitionOnTime = TimeSpan.Zero;
		private System.TimeSpan transitionOffTime = TimeSpan.Zero;

		/// <summary>
		/// Starts at 1 so a new screen begins invisible (alpha 0) and fades in on its first
		/// updates.
		/// </summary>
		private float transitionPosition = 1;

		private bool isPopup = false;
		private ScreenState screenState = ScreenState.TransitionOn;
		private bool isExiting = false;
		private bool otherScreenHasFocus;
		private bool unloadContentWhenRemoved;

		private PlayerIndex? controllingPlayer;
		
		private ContentManager content;

		private List<GameObject> gameObjects = new List<GameObject>();
		private List<GameObject> gameObjectsToBeAdded = new List<GameObject>();
		private bool runsInBackground;
		private SpriteSortMode sortMode = SpriteSortMode.BackToFront;
		public BlendState blendState = BlendState.NonPremultiplied;
		private SamplerState samplerState = SamplerState.PointClamp;
		public DepthStencilState depthStencilState = DepthStencilState.None;
		private RasterizerState rasterizerStat = RasterizerState.CullCounterClockwise;
			
		#endregion

		#region Properties

		public bool IsPopup
		{
			get { return isPopup; }
			protected set { isPopup = value; }
		}

		public TimeSpan TransitionOnTime
		{
			get { return transitionOnTime; }
			protected set { transitionOnTime = value; }
		}

		public TimeSpan TransitionOffTime
		{
			get { return transitionOffTime; }
			protected set { transitionOffTime = value; }
		}

		public float TransitionPosition
		{
			get { return transitionPosition; }
			protected set { transitionPosition = value; }
		}

		public byte TransitionAlpha
		{
			// Inverts the position into a byte alpha; the cast truncates, so 0.25 gives 255 -
			// 63.75 = 191.25, stored as 191.
			get { return (byte)(255 - TransitionPosition * 255); }
		}

		public ScreenState ScreenState
		{
			get { return screenState; }
			protected set { screenState = value; }
		}

		public bool IsExiting
		{
			get { return isExiting; }
			protected internal set { isExiting = value; }
		}

		public bool IsActive
		{
			get
			{
				// && binds tighter than ||, so RunsInBackground alone makes the screen active,
				// even while it is hidden or exiting.
				return RunsInBackground || !otherScreenHasFocus &&
					(screenState == ScreenState.TransitionOn ||
					 screenState == ScreenState.Active);
			}
		}

		public bool UnloadContentWhenRemoved
		{
			get { return unloadContentWhenRemoved; }
			set { unloadContentWhenRemoved = value; }
		}

		public PlayerIndex? ControllingPlayer
		{
			get { return controllingPlayer; }
			internal set { controllingPlayer = value; }
		}

		public List<GameObject> GameObjects
		{
			get { return gameObjects; }
		}

		public SpriteSortMode SortMode
		{
			get { return sortMode; }
			protected set { sortMode = value; }
		}

		public BlendState BlendState
		{
			get { return blendState; }
			protected set { blendState = value; }
		}

		public SamplerState SamplerState
		{
			get { return samplerState; }
			protected set { samplerState = value; }
		}

		public DepthStencilState DepthStencilState
		{
			get { return depthStencilState; }
			protected set { depthStencilState = value; }
		}

		public RasterizerState RasterizerState
		{
			get { return rasterizerStat; }
			protected set { rasterizerStat = value; }
		}

		public bool RunsInBackground 
		{
			get { return runsInBackground; }
			protected set { runsInBackground = value; }
		}

		#endregion

		#region Initialization

		public GameScreen()
		{
			TransitionOnTime = TimeSpan.FromSeconds(0.5);
			TransitionOffTime = TimeSpan.FromSeconds(0.5);
		}

		public virtual void LoadContent()
		{
			// Null makes the overload create a manager for this screen, which is then marked to be
			// unloaded with it. A manager passed in directly is not unloaded unless the flag is
			// set separately.
			LoadContent(null);

			UnloadContentWhenRemoved = true;
		}
		
		public virtual void LoadContent(ContentManager content)
		{
			if(content == null) {
				content = new ContentManager(ScreenManager.Game.Services, "Content");
			}
			this.content = content;

			//Load gameObjects from the list (the object...) then add new ones into the list.
			if(gameObjectsToBeAdded.Count > 0) {
				// The pending list is not cleared here, so Update sees these objects again; its
				// Contains check keeps them from being added twice.
				foreach(GameObject gameObject in gameObjectsToBeAdded) {
					if(!gameObjects.Contains(gameObject)) {
						gameObjects.Add(gameObject);
					}
				}
			}

			foreach (GameObject gameObject in gameObjects) {
				// Objects that are already loaded keep their content, but Initialize below runs on
				// every object each time this method is called.
				if(!gameObject.Loaded) {
					gameObject.LoadContent(content);
				}
			}
			foreach (GameObject gameObject in gameObjects ) {
				gameObject.Initialize();
			}
		}
		
		/// <summary>
		/// Unload content for the screen.
		/// </summary>
		public virtual void UnloadContent()
		{
			// Only unloads when the flag says this screen owns the manager, so a shared manager
			// keeps its assets.
			if (content != null && UnloadContentWhenRemoved)
			{
					content.Unload();
			}
			ScreenState = ScreenState.Hidden;
		}

		#endregion

		#region Update and Draw

		public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			this.otherScreenHasFocus = otherScreenHasFocus;

			if (isExiting)
			{
				// If the screen is going away to die, it should transition off.
				screenState = ScreenState.TransitionOff;

				// UpdateTransition returns false once the position reaches 1, so the screen is
				// removed only after it has fully faded out.
				if (!UpdateTransition(gameTime, transitionOffTime, 1))
				{
					// When the transition finishes, remove the screen.
					ScreenManager.RemoveScreen(this);
				}
			}
			else if (coveredByOtherScreen && !RunsInBackground)
			{
				// If the screen is covered by another, it should transition off.
				if (UpdateTransition(gameTime, transitionOffTime, 1))
				{
					// Still busy transitioning.
					screenState = ScreenState.TransitionOff;
				}
				else
				{
					// Transition finished!
					screenState = ScreenState.Hidden;
				}
			}
			else
			{
				// Otherwise the screen should transition on and become active.
				if (UpdateTransition(gameTime, transitionOnTime, -1))
				{
					// Still busy transitioning.
					screenState = ScreenState.TransitionOn;
				}
				else
				{
					// Transition finished!
					screenState = ScreenState.Active;
				}
			}
			// Checked after the state change above, so the first frame the screen turns active
			// already processes its objects.
			if (IsActive)
            {
                if (gameObjectsToBeAdded.Count > 0)
                {
                    foreach(GameObject gameObject in gameObjectsToBeAdded)
                    {
                        if(!gameObjects.Contains(gameObject))
                        {
                            if(!gameObject.Loaded)
                            {
                                gameObject.LoadContent(content);
                            }
                            // Loaded and initialized before joining the list, so the update loop
                            // below never sees a half-set-up object.
                            gameObject.Initialize();
                            gameObjects.Add(gameObject);
                        }
                    }
                    // Objects queued while the screen is inactive stay pending until its next
                    // active frame.
                    gameObjectsToBeAdded = new List<GameObject>();
                }
                // Removal is collected first because removing from gameObjects inside its own
                // foreach would break the enumerator. Objects marked for deletion are removed even
                // when disabled.
                List<GameObject> removalList = new List<GameObject>();
                foreach (GameObject gameObject in gameObjects)
                {
					if(gameObject.Enabled) {
	                    // Milliseconds is only the 0-999 component of the frame time. At GameSpeed
	                    // 2, a 16 ms frame gives 8.
	                    gameObject.Update((int)(gameTime.ElapsedGameTime.Milliseconds / Options.GameSpeed));
					}
                    if(gameObject.ToBeDeleted) {
                        removalList.Add(gameObject);
                    }
                }
                foreach (GameObject gameObject in removalList)
                {
                    gameObjects.Remove(gameObject);
                }
            }
		}

		bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
		{
			// How much should we move by?
			float transitionDelta;

			// A zero duration finishes the transition in one step and avoids dividing by zero.
			if (time == TimeSpan.Zero) {
				transitionDelta = 1;
			} else {
				// Fraction of the transition covered this frame: 16 ms over 500 ms moves 0.032,
				// about 31 frames for a full fade.
				transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);
			}
			// Update the transition position.
			transitionPosition += transitionDelta * direction;

			// Did we reach the end of the transition?
			if (((direction < 0) && (transitionPosition <= 0)) ||
				((direction > 0) && (transitionPosition >= 1)))
			{
				// Removes overshoot, so 0.99 + 0.032 = 1.022 becomes 1.
				transitionPosition = MathHelper.Clamp(transitionPosition, 0, 1);

				return false;
			}
			return true;
		}

		public virtual void HandleInput()
		{
		}
		
		public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
		{
			spriteBatch.Begin(SortMode, BlendState, SamplerState, DepthStencilState, RasterizerState);
            foreach (GameObject gameObject in GameObjects)
            {
                if (gameObject is Drawable)
                {
                    Drawable drawable = (Drawable)gameObject;

                    // Alpha is set even on invisible drawables, so it is already current when they
                    // become visible.
                    drawable.TransitionAlpha = TransitionAlpha;
                    
                    if (drawable.Visible)
                    {
                        drawable.Draw((int)(gameTime.ElapsedGameTime.Milliseconds / Options.GameSpeed), spriteBatch);
                    }
                }
            }
			spriteBatch.End();
		}
		
		#endregion

		#region Private Methods

		public void ExitScreen()
		{
			// With no fade-out time there is nothing to wait for, so the screen is removed at
			// once.
			if (TransitionOffTime == TimeSpan.Zero)
			{
				ScreenManager.RemoveScreen(this);
			}
			else
			{
				isExiting = true;
			}
		}

		#endregion

		#region Public Methods

		public void AddObject(GameObject gameObject)
		{
            // Only queued. LoadContent or the next active Update moves it into GameObjects.
            gameObjectsToBeAdded.Add(gameObject);
		}
		#endregion
	}
}
