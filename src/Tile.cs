/*
 * Stores one map cell's terrain, obstacle and canopy as bytes and works out where each piece sits
 * in shared sprite sheets. Tile and canopy indices arrive 1-based and are stored 0-based. Draw
 * chooses layers by TileType. It puts a water or grass base with an auto-tile piece on top, then
 * an obstacle whose depth follows screen height, and a canopy at .4. Water and tall-grass frames
 * come from static Terrain values, so every tile shows the same animation frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Grand_Class_Melee
{
    public class Tile
    {
        private bool empty;
        private bool noObstacle;
        private bool noCanopy;
        public byte tile;
        public byte tileType;
        public byte obstacleType;
        public byte biome;
        public byte x, y;
        public byte obstacle;
        public byte canopy;
        public byte canopyByte;
        /// <param name="tile">The tile type (starts at 1)</param>
        public void SetTile(byte tile, TileType tileType)
        {
            // A tile of 0 wraps to 255 after the byte subtraction, but empty stops Draw from using
            // that index.
            this.empty = tile == 0;
            this.tile = (byte)(tile - 1);
            this.TileType = tileType;
        }

        public void SetObstacle(ObstacleType obstacleType)
        {
            this.ObstacleType = obstacleType;
        }

        public void SetObstacle(byte obstacle, ObstacleType obstacleType)
        {
            // This overload clears noObstacle, so Draw starts showing the obstacle. The
            // single-argument overload only changes the type.
            this.obstacle = (byte)(obstacle - 1);
            this.ObstacleType = obstacleType;
            this.noObstacle = false;
        }

        public void SetCanopy(byte canopy)
        {
            // Clearing noCanopy makes IsCanopy true, so Draw adds the canopy layer.
            this.canopy = (byte)(canopy - 1);
            this.noCanopy = false;
        }

        public TileType TileType
        {
            get { return (TileType)tileType; }
            set { this.tileType = (byte)value; }
        }

        public ObstacleType ObstacleType
        {
            get { return (ObstacleType)obstacleType; }
            set { this.obstacleType = (byte)value; }
        }

        public bool NoObstacle
        {
            get { return noObstacle; }
        }

        /// <summary>
        /// The row offset within the auto-tile sheet is 10 tile rows for Path and 20 for TallGrass.
        /// Other types use no offset.
        /// </summary>
        private int tileTypeOffset
        {
            get
            {
                switch (TileType)
                {
                    case TileType.Path:
                        return Terrain.TileSize.Y * 10;
                    case TileType.TallGrass:
                        return Terrain.TileSize.Y * 20;
                    default:
                        return 0;
                }
            }
        }

        public Rectangle ObstacleSourceRectangle
        {
            get
            {
                // Obstacles span 2×2 tiles and sit four to a row, with row blocks chosen by
                // ObstacleType counted from 1. With 16-pixel tiles, obstacle 5 of type 2 gives x =
                // 32 and y = 32 + 32 = 64.
                Point size = new Point(Terrain.TileSize.X * 2, Terrain.TileSize.Y * 2);
                return new Rectangle(
                    (obstacle % 4 * size.X),
                    ((int)ObstacleType - 1) * size.Y + (obstacle / 4) * size.X,
                    size.X, size.Y);
            }
        }

        public Rectangle CanopySourceRectangle
        {
            get
            {
                // Canopies sit four to a row, starting 20 tile rows down. With 16-pixel tiles,
                // canopy 6 gives x = 64 and y = 320 + 32 = 352.
                Point size = new Point(Terrain.TileSize.X * 2, Terrain.TileSize.Y * 2);
                return new Rectangle(
                    (canopy % 4) * size.X,
                    Terrain.TileSize.Y * 20 + (canopy / 4) * size.X,
                    size.X, size.Y);
            }
        }

        public Rectangle GrassSourceRectangle
        {
            get
            {
                // Coordinate parity picks one of four grass variants. Each biome block is four
                // tiles wide plus one extra pixel per biome and one more pixel. With 16-pixel
                // tiles, biome 1 and odd x give x = 16 + 64 + 1 + 1 = 82.
                return new Rectangle(
                    (x % 2) * Terrain.TileSize.X + biome * Terrain.TileSize.X * 4 + biome + 1,
                    (y % 2) * Terrain.TileSize.Y,
                    Terrain.TileSize.X, Terrain.TileSize.Y);
            }
        }

        public Rectangle TileSourceRectangle
        {
            get
            {
                // Pieces sit four to a row, starting two tile rows down, plus the TileType offset.
                // With 16-pixel tiles, tile 6 of a Path in biome 0 gives x = 32 + 1 = 33 and y =
                // 16 + 32 + 160 = 208.
                return new Rectangle((tile % 4) * Terrain.TileSize.X + biome * Terrain.TileSize.X * 4 + biome + 1,
                              (tile / 4) * Terrain.TileSize.Y + Terrain.TileSize.Y * 2 + tileTypeOffset,
                              Terrain.TileSize.X, Terrain.TileSize.Y);
            }
        }

        public Rectangle WaterSourceRectangle
        {
            get
            {
                // Each water frame moves two tiles right. The biome row block applies only while
                // the frame's Y is 0; otherwise the frame's Y block is used. With 16-pixel tiles,
                // frame (1,0), biome 2, even x and odd y give (32, 16 + 64) = (32, 80).
                return new Rectangle(
                    (x % 2) * Terrain.TileSize.X + Terrain.TileSize.X * 2 * Terrain.CurrentWaterFrame.X,
                    (y % 2) * Terrain.TileSize.Y + Terrain.TileSize.Y * 2 * biome * (Terrain.CurrentWaterFrame.Y == 0 ? 1 : 0) + Terrain.TileSize.Y * 2 * Terrain.CurrentWaterFrame.Y,
                    Terrain.TileSize.X, Terrain.TileSize.Y);
            }
        }

        public Rectangle WildSnareSourceRectangle
        {
            get
            {
                // Each grass frame X shifts four tiles plus one pixel, and each frame Y moves 10
                // tile rows below a start 22 rows down.
                return new Rectangle(
                    (tile % 4) * Terrain.TileSize.X + Terrain.TileSize.X * 2 * Terrain.CurrentGrassFrame.X * 2 + Terrain.CurrentGrassFrame.X + 1,
                    (tile / 4) * Terrain.TileSize.Y + Terrain.TileSize.Y * 2 + Terrain.TileSize.Y * 20 + Terrain.TileSize.Y * Terrain.CurrentGrassFrame.Y * 10,
                    Terrain.TileSize.X, Terrain.TileSize.Y);
            }
        }

        public bool IsCanopy
        {
            get { return !noCanopy; }
        }

        /// <param name="tile">The tile type (starts at 1)</param>
        public Tile(Point location, byte tile, TileType tileType, byte obstacle, ObstacleType obstacleType, Biome biome)
        {
            this.canopyByte = 255;
            this.empty = tile == 0;
            // Obstacle and canopy stay hidden until SetObstacle with an index or SetCanopy clears
            // these flags.
            this.noObstacle = true;
            this.noCanopy = true;
            this.x = (byte)location.X;
            this.y = (byte)location.Y;
            this.tile = (byte)(tile - 1);
            // biome is stored one below its enum value, while obstacle here is stored as passed.
            this.biome = (byte)(biome - 1);
            this.TileType = tileType;
            this.ObstacleType = obstacleType;
            this.obstacle = obstacle;
        }


        public void Draw(SpriteBatch spriteBatch, Vector2 offset, Vector2 screenScale, Texture2D waterTexture, Texture2D autoTileTexture, Texture2D obstacleTexture)
        {
            // The grid position in pixels plus the truncated offset is then scaled. For example, x
            // = 3 with 16-pixel tiles, offset X -5.7 and scale 1.5 gives (48 - 5) * 1.5 = 64.5.
            Vector2 drawPosition = new Vector2((x * Terrain.TileSize.X + (int)offset.X) * screenScale.X, (y * Terrain.TileSize.Y + (int)offset.Y) * screenScale.Y);
          
            // This fixes glitchy edges between tiles... it looks odd sometimes though.
            if (screenScale.X > 1 && screenScale.X < 2)
                screenScale += new Vector2(.01f, .01f);
            // Depths separate layers in one batch: water .991 under the auto-tile piece at .99,
            // and the tall-grass base .9909 with its piece at .9908 or .9905.
            switch (TileType)
            {
                case TileType.Path:
                    if (!empty)
                        spriteBatch.Draw(autoTileTexture, drawPosition, TileSourceRectangle, Color.White, 0, Terrain.TileOrigin, screenScale, SpriteEffects.None, .99f);
                    else
                        spriteBatch.Draw(autoTileTexture, drawPosition, GrassSourceRectangle, Color.White, 0, Terrain.TileOrigin, screenScale, SpriteEffects.None, .99f);
                    break;
                case TileType.Water:
                    spriteBatch.Draw(waterTexture, drawPosition, WaterSourceRectangle, Color.White, 0, Terrain.TileOrigin, screenScale, SpriteEffects.None, .991f);
                    if (!empty)
                        spriteBatch.Draw(autoTileTexture, drawPosition, TileSourceRectangle, Color.White, 0, Terrain.TileOrigin, screenScale, SpriteEffects.None, .99f);
                    else
                        spriteBatch.Draw(autoTileTexture, drawPosition, GrassSourceRectangle, Color.White, 0, Terrain.TileOrigin, screenScale, SpriteEffects.None, .99f);
                    break;
                case TileType.TallGrass:
                    spriteBatch.Draw(autoTileTexture, drawPosition, GrassSourceRectangle, Color.White, 0, Terrain.TileOrigin, screenScale, SpriteEffects.None, .9909f);

                    if (!empty)
                    {
                        // Grass frame Y of 0 shows the still piece, and any other frame shows the
                        // animated one.
                        if (Terrain.CurrentGrassFrame.Y > 0)
                            spriteBatch.Draw(autoTileTexture, drawPosition, WildSnareSourceRectangle, Color.White, 0, Terrain.TileOrigin, screenScale, SpriteEffects.None, .9905f);
                        else
                            spriteBatch.Draw(autoTileTexture, drawPosition, TileSourceRectangle, Color.White, 0, Terrain.TileOrigin, screenScale, SpriteEffects.None, .9908f);
                    }
                    break;
                case TileType.Plain:
                    spriteBatch.Draw(autoTileTexture, drawPosition, GrassSourceRectangle, Color.White, 0, Terrain.TileOrigin, screenScale, SpriteEffects.None, .9905f);
                    break;
            }

            // Draw obstacles
            if (!noObstacle)
            {
                // Depth runs from about .827 at the top of the screen to .66 at the bottom edge.
                // Flavour, flower and patch obstacles instead use a fixed .9901 beside the ground
                // layers.
                float layerDepth = (1 - ((drawPosition.Y / Window.Height))) / 6f + .66f;
                if (ObstacleType == ObstacleType.Flavour || ObstacleType == ObstacleType.Flower || ObstacleType == ObstacleType.Patch)
                    layerDepth = .9901f;
                spriteBatch.Draw(obstacleTexture, drawPosition, ObstacleSourceRectangle, Color.White, 0, Terrain.TileOrigin, screenScale, SpriteEffects.None, layerDepth);
            }
            // The canopy shares the obstacle texture but uses a fixed depth of .4, whatever its
            // screen height.
            if (IsCanopy)
                spriteBatch.Draw(obstacleTexture, drawPosition, CanopySourceRectangle, Color.White, 0, Terrain.TileOrigin, screenScale, SpriteEffects.None, .4f);
        }
    }
}
