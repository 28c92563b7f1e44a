/*
 * Counts milliseconds and reports when a set interval has passed, restarting the count on each
 * hit.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Grand_Class_Melee
{
    public class Timer
    {
        int elapsedTime;
        int time;

        public bool HasHitTimer
        {
            get
            {
                // Reading HasHitTimer has a side effect: on a hit the count resets to 0 and any
                // overshoot is dropped, so 1030 against 1000 restarts at 0, not 30.
                if (elapsedTime >= time)
                {
                    elapsedTime = 0;
                    return true;
                }
                else
                    return false;
            }
        }

        public Timer(int time)
        {
            // Starts 50 ms short of the interval, so the first hit comes after 50 ms of updates.
            elapsedTime = time - 50;
            this.time = time;
        }

        public void Update(int elapsedTime)
        {
            this.elapsedTime += elapsedTime;
        }

        /// <summary>
        /// Subtracting pushes the next hit later by timeOffset milliseconds.
        /// </summary>
        public void OffsetTime(int timeOffset)
        {
            elapsedTime -= timeOffset;
        }

        public void TriggerTimer()
        {
            // Makes the next HasHitTimer read return true.
            elapsedTime = time;
        }
    }

}
