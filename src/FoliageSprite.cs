/*
 * A drifting, spinning foliage sprite for a 1280 by 720 area. The constructor randomizes frame
 * time, spin and drift speed, spawns the sprite on an edge chosen from its direction, and sets a
 * target velocity. Update eases the real velocity toward that target while moving and rotating the
 * sprite. ChangeDirection only replaces the target, so turns are gradual.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Grand_Class_Melee
{
    internal class FoliageSprite : Sprite
    {
        public float RotationSpeed { get; set; }
        private Random random;
        private Vector3 newMoveVector;
        private Vector3 moveVector;
        private Vector3 origin;
        public override float Rotation { get { return rotation; } set { rotation = value; } }
        private float rotation;

        /// <summary>
        /// The margin is 300 past the left and top edges and 200 past the right and bottom edges.
        /// </summary>
        public bool isOffscreen { get { return Position.X < -300 || Position.X > 1480 || Position.Y < -300 || Position.Y > 920; } }

        public FoliageSprite(Texture2D texture, Point frameSize, Point sheetSize, Direction direction)
            : base(texture, frameSize, Vector3.Zero, new Animation[] { new Animation(new Point(sheetSize.X -1, sheetSize.Y-1), true) })
        {
            Direction = direction;
            random = ScreenManager.Random;

            // rng runs from 0 to 59, giving frames of 41 to 100 ms. The integer rng / 10 sets
            // drift speed in steps from 3 to 6.75; rng 37 gives (3 + 4) * 0.75 = 5.25 with a
            // sideways part of 1.3125, while spin uses float division, 7.7 / 120.
            int rng = random.Next(60);
            Animations[0].MillisecondsPerFrame = 100 - rng;
            float rngModif = (rng / 10 + 4) * 3.0f / 4.0f;
            float rngModif2 = rngModif / 4.0f;
            RotationSpeed = (float)(rng / 10.0f + 4.0f) / 120.0f;
            // Three of the four results of Next(4) pass, so most sprites enter from the edge
            // opposite their travel; the rest start on the right or top edge.
            bool offsetBias = random.Next(4) >= 1;

            switch (direction)
            {
                case Direction.Up:
                    if (offsetBias) Position = new Vector3(random.Next(1280), 720, 0);
                    else Position = new Vector3(1280, random.Next(720), 0);
                    newMoveVector = new Vector3(-rngModif2, -rngModif, 0);
                    break;
                case Direction.Down:
                    if (offsetBias) Position = new Vector3(random.Next(1280), 0, 0);
                    else Position = new Vector3(1280, random.Next(720), 0);
                    newMoveVector = new Vector3(-rngModif2, rngModif, 0);
                    break;
                case Direction.Left:
                    if (offsetBias) Position = new Vector3(1280, random.Next(720), 0);
                    else Position = new Vector3(random.Next(1280), 0, 0);
                    newMoveVector = new Vector3(-rngModif, rngModif2, 0);
                    break;
                case Direction.Right:
                    if (offsetBias) Position = new Vector3(0, random.Next(720), 0);
                    else Position = new Vector3(random.Next(1280), 0, 0);
                    newMoveVector = new Vector3(rngModif, rngModif2, 0);
                    break;
             }
            PlayAnimation("Idle");
        }

        public void ChangeDirection(Direction d)
        {
            // Returning on the same direction keeps the current target instead of rolling a new
            // speed.
            if (d == Direction) return;
            Direction = d;
            int rng = random.Next(60);
            float rngModif = (rng / 10 + 4) * 3.0f / 4.0f;
            float rngModif2 = rngModif / 4.0f;
            switch (Direction)
            {
                case Direction.Up: newMoveVector = new Vector3(-rngModif2, -rngModif, 0); break;
                case Direction.Down: newMoveVector = new Vector3(-rngModif2, rngModif, 0); break;
                case Direction.Left: newMoveVector = new Vector3(-rngModif, rngModif2, 0); break;
                case Direction.Right: newMoveVector = new Vector3(rngModif, rngModif2, 0); break;
            }
        }

        public override void Update(int elapsedTime)
        {
            Rotation -= RotationSpeed;
            Position += moveVector;
            origin.Y += ((float)random.Next(3) - 1) / 10;
            // moveVector starts at zero, so the sprite accelerates from rest. Each axis moves 0.05
            // per call toward the target and snaps once within 0.05, so reaching 5.25 takes about
            // 105 calls.
            if (moveVector.X != newMoveVector.X)
            {
                if (moveVector.X < newMoveVector.X)
                {
                    moveVector.X += 0.05f;
                }
                if (moveVector.X > newMoveVector.X)
                {
                    moveVector.X -= 0.05f;
                }
                if (Math.Abs(moveVector.X - newMoveVector.X) < 0.05)
                {
                    moveVector.X = newMoveVector.X;
                }
            }
           if (moveVector.Y != newMoveVector.Y){
                if (moveVector.Y < newMoveVector.Y)
                {
                    moveVector.Y += 0.05f;
                }
                if (moveVector.Y > newMoveVector.Y)
                {
                    moveVector.Y -= 0.05f;
                }
                if (Math.Abs(moveVector.Y - newMoveVector.Y) < 0.05)
                {
                    moveVector.Y = newMoveVector.Y;
                }
            }
            base.Update(elapsedTime);
        }
    }
}
