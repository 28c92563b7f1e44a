/*
 * Describes one sprite-sheet animation as a rectangle of frame cells from StartingFrame to
 * EndingFrame. Each cell is shown for MillisecondsPerFrame, and a flag says whether the animation
 * repeats. Every shorter constructor chains into the five-argument one, filling in a 40 ms frame
 * time, an origin start, a single-frame range or looping as needed.
 */
using Microsoft.Xna.Framework;

namespace Grand_Class_Melee
{
    public class Animation
    {
        const int defaultMillisecondsPerFrame = 40;

        string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        Point startingFrame;
        public Point StartingFrame
        {
            get { return startingFrame; }
            set { startingFrame = value; }
        }

        Point endingFrame;
        public Point EndingFrame
        {
            get { return endingFrame; }
            set { endingFrame = value; }
        }

        int millisecondsPerFrame = 60;

        public int frameListPosition;

        public int MillisecondsPerFrame
        {
            get { return millisecondsPerFrame; }
            set { millisecondsPerFrame = value; }
        }

        bool isLoop = true;

        public bool IsLoop
        {
            get { return isLoop; }
            set { isLoop = value; }
        }

        public int GetAnimationTime()
        {
            // Total duration is the frame time times the rows times the columns of the inclusive
            // range. For example, start (1,0) and end (2,0) at 40 ms give 40 * 1 * 2 = 80 ms. An
            // end before the start makes a factor zero or negative.
            return this.MillisecondsPerFrame * (this.EndingFrame.Y - this.StartingFrame.Y + 1) * (this.EndingFrame.X - this.StartingFrame.X + 1);
        }

        public Animation(string name)
            : this(name, Point.Zero, defaultMillisecondsPerFrame)
        {

        }

        public Animation(string name, Point startingFrame)
            : this(name, startingFrame, defaultMillisecondsPerFrame)
        {

        }

        /// <summary>
        /// The ending frame equals the starting frame, so this constructor and the two above it
        /// describe a single looping frame.
        /// </summary>
        public Animation(string name, Point startingFrame, int millisecondsPerFrame)
            : this(name, startingFrame, startingFrame, true, millisecondsPerFrame)
        {

        }

        public Animation(Point endingFrame, bool isLoop)
            : this("Idle", Point.Zero, endingFrame, isLoop, defaultMillisecondsPerFrame)
        {

        }

        public Animation(string name, Point startingFrame, Point endingFrame, bool isLoop)
            : this(name, startingFrame, endingFrame, isLoop, defaultMillisecondsPerFrame)
        {

        }

        public Animation(string name, Point startingFrame, Point endingFrame, bool isLoop, int millisecondsPerFrame)
        {
            Name = name;
            StartingFrame = startingFrame;
            EndingFrame = endingFrame;
            IsLoop = isLoop;
            MillisecondsPerFrame = millisecondsPerFrame;
        }
    }
}
