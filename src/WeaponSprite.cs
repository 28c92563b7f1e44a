/*
 * Gives a weapon sprite its sheet animations and the rectangles used for its hits. Hitbox places a
 * 42 by 38 box ahead of Position according to Direction and centres it there. Hitbox_Thrust
 * returns a fixed narrow strip for each direction. Both follow the Position and Direction held by
 * the base Sprite.
 */
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Grand_Class_Melee
{
    public class WeaponSprite : Sprite
    {
        public Rectangle Hitbox 
        {
            get 
            {
                // The box starts with its corner at Position, is shifted by direction, and is then
                // centred on that shifted point below.
                Rectangle hitbox = new Rectangle((int)Position.X, (int)Position.Y, 42, 38);

                int verticalSeparation = 24;

                int horizontalSeparation = 8;

                switch(Direction)
                {
                    case Direction.Up:
                        {
                            hitbox.Y -= verticalSeparation;
                            hitbox.X -= horizontalSeparation;
                            break;
                        }
                    case Direction.Down:
                        {
                            hitbox.Y += verticalSeparation;
                            hitbox.X += horizontalSeparation;
                            break;
                        }
                    // Sideways facings swap the size to 38 by 42 and apply the vertical distance
                    // along X. Facing right from (100, 100) moves the point to (124, 92), and
                    // centring puts the rectangle at (105, 71).
                    case Direction.Left:
                        {
                            hitbox.X -= verticalSeparation;
                            hitbox.Y += horizontalSeparation;
                            int temp = hitbox.Width;
                            hitbox.Width = hitbox.Height;
                            hitbox.Height = temp;
                            break;
                        }
                    case Direction.Right:
                        {
                            hitbox.X += verticalSeparation;
                            hitbox.Y -= horizontalSeparation;
                            int temp = hitbox.Width;
                            hitbox.Width = hitbox.Height;
                            hitbox.Height = temp;

                            break;
                        }
                }

                // Centring example facing down from (100, 100): the point moves to (108, 124), and
                // the 42 by 38 box lands at (87, 105).
                hitbox.X -= hitbox.Width / 2;
                hitbox.Y -= hitbox.Height / 2;

                return hitbox;
            
            } 
        }

        public Rectangle Hitbox_Thrust
        {
            get
            {
                // Unlike Hitbox, these boxes are not centred. Each is a 20 by 40 or 40 by 20 strip
                // reaching out from Position in the facing direction.
                switch (Direction)
                {
                    case Direction.Up:
                        {
                            return new Rectangle((int)Position.X - 4, (int)Position.Y - 44, 20, 40);
                        }
                    case Direction.Down:
                        {
                            return new Rectangle((int)Position.X - 16, (int)Position.Y + 12, 20, 40);
                        }
                    case Direction.Left:
                        {
                            return new Rectangle((int)Position.X - 44, (int)Position.Y - 16, 40, 20);
                        }
                    case Direction.Right:
                        {
                            return new Rectangle((int)Position.X + 10, (int)Position.Y - 4, 40, 20);
                        }
                    default:
                        {
                            //Shouldn't happen
                            return new Rectangle((int)Position.X, (int)Position.Y, FrameSize.X / 4, FrameSize.Y / 4);
                        }
                }
            }
        }

        /// <summary>
        /// Each animation gives a name, first and last sheet cell as column and row, a flag, and
        /// the shared millisecondsPerFrame. Slash spans columns 0 to 9 of row 0 and Thrust columns
        /// 0 to 5 of row 1, and the Ener variants use rows 2 and 3. The remaining entries are
        /// single held cells.
        /// </summary>
        public WeaponSprite(Texture2D textureImage, Point frameSize, Vector3 position, int millisecondsPerFrame)
            :base(textureImage, frameSize, position, new Animation[] {
                    new Animation("Slash", new Point(0,0), new Point(9,0), false, millisecondsPerFrame),
                    new Animation("Thrust", new Point(0,1), new Point(5,1), false, millisecondsPerFrame),
                    new Animation("HallowedBlow", new Point(5,1), new Point(5,1), true, millisecondsPerFrame),
                    new Animation("Whirlwind", new Point(4,0), new Point(4,0), true, millisecondsPerFrame),
                    new Animation("Parry", new Point(7,0), new Point(7,0), true, millisecondsPerFrame),
                    new Animation("EnerParry", new Point(7,2), new Point(7,2), true, millisecondsPerFrame),
                    new Animation("EnerSlash", new Point(0,2), new Point(9,2), false, millisecondsPerFrame),
                    new Animation("EnerThrust", new Point(0,3), new Point(5,3), false, millisecondsPerFrame)})
        {
            Directional = true;
        }


      
    }
}
