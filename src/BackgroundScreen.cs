using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Grand_Class_Melee
{
    /// <summary>
    /// The background screen sits behind all the other menu screens.
    /// It draws a background image that remains fixed in place regardless
    /// of whatever transitions the screens on top of it may be doing.
    /// </summary>
    class BackgroundScreen : GameScreen
    {
        #region Initialization
        
        /// <summary>
        /// Constructor.
        /// </summary>
        public BackgroundScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.7);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            // Running in the background keeps the backdrop drawn while menu screens cover it.
            RunsInBackground = true;
            
            // Objects are added in draw order, so the brick sits under the frame and the spotlight
            // on top.
            AddObject(new BackgroundBrick());
            AddObject(new BackgroundFrame());
            AddObject(new SpotLight());

        }


        #endregion
    }
}
