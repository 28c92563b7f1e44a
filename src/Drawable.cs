using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

/**
 * All visible objects share a couple of basic properties, and this interface
 * enforces their declaration.
 */

namespace Grand_Class_Melee
{
    /// <summary>
    /// Adds visibility, draw colour and a shared fade to anything that is drawn.
    /// </summary>
    public interface Drawable
    {
        /// <summary>
        /// Whether or not the object is currently visible.
        /// </summary>
        bool Visible { get; }

        /// <summary>
        /// The drawing color of an object. Objects get color as opposed to a specific
        /// alpha for versatility with multiple kinds of shader effects and graphic tricks.
        /// </summary>
        Color DrawColor { get; }

        /// <summary>
        /// The main function of the interface, responsible for the blitting of the graphic
        /// in whatever way is defined by the texture's identity.
        /// </summary>
        /// <param name="elapsedTime">the passage of timeslice since last call, in ms.</param>
        /// <param name="spriteBatch">the batch of queued sprites to be blitted at once.</param>
        void Draw(int elapsedTime, SpriteBatch spriteBatch);
        
        /// <summary>
        /// Single-point fade control is commonly a necessity during object transitions.
        /// Though it varies between each object type, the basic goal is to require a call
        /// to TransitionAlpha through any given Screen or Object that contains other objects
        /// so that they all fade cohesively.
        /// </summary>
        byte TransitionAlpha { set; }
    }
}
