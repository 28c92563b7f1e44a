/*
 * Counts frames by the number of reads of FPS; once more than a second of game time has built up,
 * it publishes that count as the frame rate and starts counting again.
 */
using System;


namespace Grand_Class_Melee
{
    class FPSCounter
    {
        int frameRate;
        int frameCounter;

        public string FPS
        {
            get
            {
                frameCounter++;
                return string.Format("{0} ", frameRate);
            }
        }

        TimeSpan elapsedTime = TimeSpan.Zero;

        public FPSCounter()
        {
            // Shown until the first second has passed.
            frameRate = 60;
        }

        public void Update(TimeSpan elapsedGameTime)
        {
            elapsedTime += elapsedGameTime;

            if (elapsedTime > TimeSpan.FromSeconds(1))
            {
                elapsedTime -= TimeSpan.FromSeconds(1);
                frameRate = frameCounter;
                frameCounter = 0;
            }
        }
    }
}
