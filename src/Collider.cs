/*
 * Computes how far to move one rectangle so that it stops overlapping a fixed one, pushing along
 * one axis only.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Grand_Class_Melee
{
    class Collider
    {
        #region Collision and Calculations
        /// <summary>
        /// A push is measured for an edge only when the moving rectangle straddles it. The axis
        /// with no push, or else the smaller total push, is used. Example: a mover at X 0–10, Y
        /// 0–10 against a fixed box at X 5–20, Y 8–20 gives upPush −2 and leftPush −5, so the
        /// result is (0, −2, 0). The edge tests do not check overlap on the other axis, so callers
        /// pass rectangles already known to intersect.
        /// </summary>
        public static Vector3 Collide(Rectangle collidingObject, Rectangle unmovableObject)
        {
            Vector3 displacement = Vector3.Zero;
            float upPush = 0;
            float downPush = 0;
            float leftPush = 0;
            float rightPush = 0;
            if (collidingObject.Bottom > unmovableObject.Top && collidingObject.Top < unmovableObject.Top)
            {
                upPush = unmovableObject.Top - collidingObject.Bottom;
            }
            if (collidingObject.Top < unmovableObject.Bottom && collidingObject.Bottom > unmovableObject.Bottom)
            {
                downPush = unmovableObject.Bottom - collidingObject.Top;
            }
            if (collidingObject.Right > unmovableObject.Left && collidingObject.Left < unmovableObject.Left)
            {
                leftPush = unmovableObject.Left - collidingObject.Right;
            }
            if (collidingObject.Left < unmovableObject.Right && collidingObject.Right > unmovableObject.Right)
            {
                rightPush = unmovableObject.Right - collidingObject.Left;
            }
            if (Math.Abs(leftPush) + Math.Abs(rightPush) == 0)
            {
                displacement.Y += upPush + downPush;
            }
            else if (Math.Abs(upPush) + Math.Abs(downPush) == 0)
            {
                displacement.X += leftPush + rightPush;
            }
            else if (Math.Abs(upPush) + Math.Abs(downPush) < Math.Abs(leftPush) + Math.Abs(rightPush))
            {
                displacement.Y += upPush + downPush;
            }
            else
            {
                displacement.X += leftPush + rightPush;
            }
            return displacement;
        }
        #endregion

    }
}
