/*
 * Builds, animates, queries and draws a procedurally generated tile map. Generate works on a
 * coarse grid of MapSize cells. It paints rivers and grown regions of water, tall grass and path
 * into a TileType array, and scatters obstacles into a parallel ObstacleType array.
 * GenerateAutoTile then expands every coarse cell into a 2x2 block of the tiles grid, picking edge
 * frames from the cell's neighbours. The per-biome object counts, the tangle timer and the
 * animation frames are static, so every instance shares them. Update pans terrainOffset in a
 * circle and steps the animation frames, and the queries and Draw turn pixel positions into tile
 * indices through terrainOffset and TileSize.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Grand_Class_Melee
{
    /// <summary>
    /// tiles stays null until ResetTerrain allocates it, which Generate does, so LoadContent or
    /// Generate must run before SetTerrain, the position queries or Draw. Positions passed to the
    /// queries are pixels; they become tile indices by subtracting terrainOffset and dividing by
    /// TileSize.
    /// </summary>
    public class Terrain
    {
        /// <summary>
        /// Array of tiles in scene.
        /// </summary>
        Tile[,] tiles;
        /// <summary>
        /// Holds a slot index from 0 to 3 into the count tables below, not the value last assigned
        /// through the property.
        /// </summary>
        static int m_currentBiome = 0;
        public static int CurrentBiome
        {
            get { return m_currentBiome; }
            // Stores one less than the value given, clamped to 0 through 3. Setting 1 stores 0,
            // setting 4 stores 3, anything at or below 1 stores 0, and 5 or more stores 3. Reading
            // back therefore differs from what was written, so writing CurrentBiome = CurrentBiome
            // moves the slot down by one until it reaches 0.
            set { m_currentBiome = (int)MathHelper.Clamp(value - 1, 0, 3); }
        }
        /// <summary>
        /// Each count table has one entry per biome slot 0 to 3, the range CurrentBiome is clamped
        /// to. Entries are ObjectCount levels, not amounts; GetCount turns a level into a fresh
        /// random amount on every Generate. The property pairs read and write only the current
        /// slot, and the arrays are static, so a change made through any instance affects all later
        /// generation for that slot.
        /// </summary>
        private static ObjectCount[] m_riverCount = { ObjectCount.Few, ObjectCount.None, ObjectCount.Few, ObjectCount.Few };
        /// <summary>
        /// Slot 1 holds None, so maps generated while CurrentBiome is 1 get no rivers: GetCount
        /// returns 0 for None and the river loop in Generate does not run.
        /// </summary>
        public static ObjectCount RiverCount
        {
            get { return m_riverCount[CurrentBiome]; }
            set { m_riverCount[CurrentBiome] = value; }
        }
        private static ObjectCount[] m_lakeCount = { ObjectCount.Several, ObjectCount.Some, ObjectCount.Plenty, ObjectCount.Some };
        /// <summary>
        /// Sets how many separate lakes Generate grows. Each lake's size is drawn on its own in
        /// Generate, from a fixed range that does not depend on this table.
        /// </summary>
        public static ObjectCount LakeCount
        {
            get { return m_lakeCount[CurrentBiome]; }
            set { m_lakeCount[CurrentBiome] = value; }
        }
        private static ObjectCount[] m_pathCount = { ObjectCount.Plenty, ObjectCount.Plenty, ObjectCount.Plenty, ObjectCount.Plenty };
        /// <summary>
        /// Only about half of this many paths are grown, because Generate tests RandomBool before
        /// growing each one.
        /// </summary>
        public static ObjectCount PathCount
        {
            get { return m_pathCount[CurrentBiome]; }
            set { m_pathCount[CurrentBiome] = value; }
        }
        private static ObjectCount[] m_grassCount = { ObjectCount.Lots, ObjectCount.Tons, ObjectCount.Plenty, ObjectCount.Lots };
        /// <summary>
        /// More tall grass also leaves less room for obstacles, since GenerateObstacles rejects any
        /// footprint whose surrounding ring touches a tall grass cell.
        /// </summary>
        public static ObjectCount GrassCount
        {
            get { return m_grassCount[CurrentBiome]; }
            set { m_grassCount[CurrentBiome] = value; }
        }
        private static ObjectCount[] m_flowerCount = { ObjectCount.Tons, ObjectCount.Tons, ObjectCount.Tons, ObjectCount.Tons };
        /// <summary>
        /// Flowers are the first obstacles placed, so they get first choice of free cells and every
        /// later kind has to keep clear of them.
        /// </summary>
        public static ObjectCount FlowerCount
        {
            get { return m_flowerCount[CurrentBiome]; }
            set { m_flowerCount[CurrentBiome] = value; }
        }
        private static ObjectCount[] m_flavourCount = { ObjectCount.Tons, ObjectCount.Tons, ObjectCount.Tons, ObjectCount.Tons };
        /// <summary>
        /// Flavour, like Flower and Patch, is left out by IsObstacle, so these decorations never
        /// count as blocking.
        /// </summary>
        public static ObjectCount FlavourCount
        {
            get { return m_flavourCount[CurrentBiome]; }
            set { m_flavourCount[CurrentBiome] = value; }
        }
        private static ObjectCount[] m_patchCount = { ObjectCount.Several, ObjectCount.Several, ObjectCount.Several, ObjectCount.Several };
        /// <summary>
        /// Patches take one coarse cell and get one of four frame numbers when GenerateAutoTile
        /// writes them to the tile grid.
        /// </summary>
        public static ObjectCount PatchCount
        {
            get { return m_patchCount[CurrentBiome]; }
            set { m_patchCount[CurrentBiome] = value; }
        }
        private static ObjectCount[] m_rockCount = { ObjectCount.Plenty, ObjectCount.Plenty, ObjectCount.Plenty, ObjectCount.Plenty };
        /// <summary>
        /// Rocks are the first blocking kind placed; each fills one coarse cell and gets one of
        /// eight frame numbers.
        /// </summary>
        public static ObjectCount RockCount
        {
            get { return m_rockCount[CurrentBiome]; }
            set { m_rockCount[CurrentBiome] = value; }
        }
        private static ObjectCount[] m_logCount =  { ObjectCount.Several, ObjectCount.Several, ObjectCount.Several, ObjectCount.Several };
        /// <summary>
        /// A log covers two coarse cells side by side, so it needs a free strip four cells wide and
        /// three high, its footprint plus the ring.
        /// </summary>
        public static ObjectCount LogCount
        {
            get { return m_logCount[CurrentBiome]; }
            set { m_logCount[CurrentBiome] = value; }
        }
        private static ObjectCount[] m_stumpCount = { ObjectCount.Several, ObjectCount.Several, ObjectCount.Several, ObjectCount.Several };
        /// <summary>
        /// Stumps use a 2x2 footprint, so each needs a clear 4x4 area of coarse cells, including
        /// the ring, to be placed.
        /// </summary>
        public static ObjectCount StumpCount
        {
            get { return m_stumpCount[CurrentBiome]; }
            set { m_stumpCount[CurrentBiome] = value; }
        }
        private static ObjectCount[] m_treeCount = { ObjectCount.Tons, ObjectCount.Lots, ObjectCount.Lots, ObjectCount.Lots };
        /// <summary>
        /// Trees come after every smaller kind and need a 2x2 footprint with a clear margin two
        /// columns wide at each side. The value here is therefore an upper bound: any tree that
        /// finds no space within GenerateObstacles' attempt limit is dropped.
        /// </summary>
        public static ObjectCount TreeCount
        {
            get { return m_treeCount[CurrentBiome]; }
            set { m_treeCount[CurrentBiome] = value; }
        }
        private static ObjectCount[] m_miscCount = { ObjectCount.Some, ObjectCount.Some, ObjectCount.Some, ObjectCount.Some };
        /// <summary>
        /// Misc obstacles are placed last. In the tile grid they are stored as ObstacleType.Tree,
        /// differing from trees only in frame and canopy numbers.
        /// </summary>
        public static ObjectCount MiscCount
        {
            get { return m_miscCount[CurrentBiome]; }
            set { m_miscCount[CurrentBiome] = value; }
        }

        /// <summary>
        /// Current point within one pan cycle, in the same time units Update receives. Generate
        /// starts it at a random phase, and the modulo in Update keeps it from 0 to cameraPanTime -
        /// 1.
        /// </summary>
        public int cameraPanTimer;
        /// <summary>
        /// Time for one full turn of the pan direction: after 50000 units of elapsed time the drift
        /// has gone once around the circle.
        /// </summary>
        private int cameraPanTime = 50000;

        /// <summary>
        /// Sets up everything except the tiles grid and the textures. MapSize is fixed at 100 by 84
        /// coarse cells, which gives a 200 by 168 tile grid, 3200 by 2688 pixels at the 16 pixel
        /// tile size. tangleTimer is static, so zeroing it here also ends a tangle started through
        /// any other instance.
        /// </summary>
        public Terrain()
        {
            tangleTimer = 0;
            CurrentGrassFrame = new Point(0, 0);
            CurrentWaterFrame = new Point(0, 0);
            MapSize = new Point(100, 84);
        }
        /// <summary>
        /// Offset position of terrain relative to the camera.
        /// </summary>
        public Vector2 terrainOffset;
        /// <summary>
        /// Unrounded pan position, of which terrainOffset is the truncation. Keeping the fraction
        /// here lets Update's sub-pixel steps add up across frames rather than being cut off on
        /// every call.
        /// </summary>
        Vector2 terrainTempOffset;

        /// <summary>
        /// Remaining tangle time, shared by all instances. Tangle sets it to 10000, Update
        /// subtracts elapsed time, and IsTangled reports whether any remains.
        /// </summary>
        static int tangleTimer;
        public static bool IsTangled
        {
            get { return tangleTimer > 0; }
        }

        /// <summary>
        /// Starts the tangle animation. Water frames restart at column 0 of row 5, and the grass
        /// frame row becomes the biome's integer value; Update then plays the sequence until
        /// tangleTimer runs out. timeSinceLastFrame is zeroed, so the first new frame arrives a
        /// full 80 units later.
        /// </summary>
        public void Tangle(Biome biome)
        {
            tangleTimer = 10000;
            timeSinceLastFrame = 0;
            CurrentWaterFrame = new Point(0, 5);
            CurrentGrassFrame = new Point(0, (int)biome);
        }

        /// <summary>
        /// Time gathered toward the next animation frame. Update advances a frame once this exceeds
        /// 80 and then sets it back to 0, so any excess beyond 80 is dropped.
        /// </summary>
        int timeSinceLastFrame;

        /// <summary>
        /// Random number generator.
        /// </summary>
        System.Random m_random;
        /// <summary>
        /// Fetched from ScreenManager.Random on first access and reused afterwards. Every random
        /// draw made during generation goes through this property, except the pan phase, which
        /// Generate draws straight from ScreenManager.Random.
        /// </summary>
        public System.Random Random
        {
            get
            {
                if (m_random == null)
                {
                    m_random = ScreenManager.Random;
                }
                return m_random;
            }
        }
        /// <summary>
        /// Size (number of blocks horizontally and vertically) of map.
        /// </summary>
        Point m_mapSize;
        /// <summary>
        /// Counts coarse generation cells, not tiles. The tiles grid is twice this in each
        /// direction, which is why the bounds checks in the queries and Draw use MapSize times two.
        /// </summary>
        public Point MapSize
        {
            get { return m_mapSize; }
            protected set { m_mapSize = value; }
        }
        /// <summary>
        /// Pixel width and height of ground blocks.
        /// </summary>
        static Point m_tileSize = new Point(16, 16);
        /// <summary>
        /// Static, so it is shared by all instances. Every pixel-to-tile conversion in the queries
        /// and Draw divides by it, and Generate's centring multiplies by it.
        /// </summary>
        public static Point TileSize
        {
            get { return m_tileSize; }
            protected set { m_tileSize = value; }
        }

        /// <summary>
        /// Origin of tiles.
        /// </summary>
        public static Vector2 TileOrigin
        {
            // Integer division happens before the conversion to float, so an odd tile size would
            // lose half a pixel.
            get { return new Vector2(TileSize.X / 2, TileSize.Y / 2); }
        }

        /// <summary>
        /// The water and auto-tile textures go to every tile draw. Each Draw call picks exactly one
        /// of the four object textures, according to its biome argument.
        /// </summary>
        Texture2D autoTileTexture;
        Texture2D waterTexture;
        Texture2D woodTexture;
        Texture2D mireTexture;
        Texture2D ruinTexture;
        Texture2D duneTexture;

        /// <summary>
        /// Load ground and object textures.
        /// </summary>
        /// <param name="content"></param>
        public void LoadContent(ContentManager content)
        {
            // Each texture arrives through an out parameter from TextureManager, looked up by its
            // TerrainTexture key.
            TextureManager.GetTexture(TerrainTexture.wateredge_simplified, out autoTileTexture);
            TextureManager.GetTexture(TerrainTexture.water_simplified, out waterTexture);
            TextureManager.GetTexture(TerrainTexture.wood_objects, out woodTexture);
            TextureManager.GetTexture(TerrainTexture.dune_objects, out duneTexture);
            TextureManager.GetTexture(TerrainTexture.ruin_objects, out ruinTexture);
            TextureManager.GetTexture(TerrainTexture.mire_objects, out mireTexture);
            // Generating here means a Terrain holds a full map as soon as its content is loaded.
            // The biome comes from Options, and Generate stores it one lower through the
            // CurrentBiome setter.
            this.Generate((int)Options.CurrentBiome);
        }

        /// <summary>
        /// Uses the same minus-one, clamp-to-0..3 mapping as the CurrentBiome setter, so passing 3
        /// stores biome byte 2. Only each existing tile's biome changes; CurrentBiome and the
        /// generated layout stay as they are, and tiles must already be allocated.
        /// </summary>
        public void SetTerrain(int terrain)
        {
            foreach (Tile tile in this.tiles)
                tile.biome = (byte)MathHelper.Clamp(terrain - 1, 0, 3);
        }

        /// <summary>
        /// Get a random direction.
        /// </summary>
        /// <returns></returns>
        private Direction RandomDirection()
        {
            // Random.Next(4) yields 0 to 3, each mapped to one direction with equal chance. The
            // trailing return exists only because C# requires every path to return a value.
            switch (Random.Next(4))
            {
                case 0: return Direction.Up;
                case 1: return Direction.Down;
                case 2: return Direction.Left;
                case 3: return Direction.Right;
            }
            return Direction.Up;
        }

        /// <summary>
        /// Get a random direction not including the specified directions.
        /// </summary>
        /// <param name="d1"></param>
        /// <param name="d2"></param>
        /// <returns></returns>
        private Direction RandomNotDirection(Direction d1, Direction d2)
        {
            // Keeps redrawing until the result matches neither exclusion. With two different
            // exclusions, two directions remain and each pass succeeds with probability one half;
            // if both exclusions are the same, three directions remain.
            Direction d = RandomDirection();
            while(d == d1 || d == d2)
            {
                d = RandomDirection();
            }
            return d;
        }

        /// <summary>
        /// Get the direction opposite to the one given.
        /// </summary>
        /// <param name="dir"></param>
        /// <returns></returns>
        private Direction Opposite(Direction dir)
        {
            // Each of the four directions maps to its reverse. The final return only serves values
            // outside those four.
            switch (dir)
            {
                case Direction.Up: return Direction.Down;
                case Direction.Down: return Direction.Up;
                case Direction.Left: return Direction.Right;
                case Direction.Right: return Direction.Left;
            }
            return Direction.Left;
        }

        /// <summary>
        /// Generate a river on the given tile map and return it with the river added.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="currentMap"></param>
        /// <returns></returns>
        private TileType[,] GenerateRiver(TileType type, TileType[,] currentMap)
        {
            // The first direction fixes the river's heading. oppdir, its reverse, stays excluded
            // for the whole walk, so the river never moves against the heading. dir starts equal
            // to the heading itself, which forces the first step sideways. After that, dir holds
            // the reverse of the last step, so the walk never steps straight back.
            Direction nextdir = RandomDirection();
            Direction dir = nextdir;
            Direction oppdir = Opposite(nextdir);

            // The start cell itself is never painted. Painting begins at the first cell stepped
            // into, one sideways step away.
            Point location = new Point();
            switch (nextdir)
            {
                case Direction.Down: location = new Point(Random.Next(MapSize.X), 1); break;
                // Each river starts on the outermost row or column that the bounds check below
                // keeps, at the edge it flows away from.
                case Direction.Up: location = new Point(Random.Next(MapSize.X), MapSize.Y - 1); break;
                case Direction.Left: location = new Point(MapSize.X - 1, Random.Next(MapSize.Y)); break;
                case Direction.Right: location = new Point(1, Random.Next(MapSize.Y)); break;
            }
            // Only the bounds break ends this loop, and it is always reached. Along the heading
            // the position never goes back. Between two steps along the heading, every sideways
            // step goes the same way, since a direct reversal is excluded, so each sideways run is
            // bounded by the map width. With heading Down, for example, Y never decreases and Left
            // followed at once by Right cannot occur.
            while(true)
            {
                nextdir = RandomNotDirection(oppdir, dir);
                switch (nextdir)
                {
                    case Direction.Down: location.Y = location.Y + 1; break;
                    case Direction.Up: location.Y = location.Y - 1; break;
                    case Direction.Left: location.X = location.X - 1; break;
                    case Direction.Right: location.X = location.X + 1; break;
                }
                // Centre cells from 1 to MapSize - 1 are kept, and stepping outside that range on
                // any side ends the river. Row and column 0 therefore never become a river centre,
                // though the widening below can still paint them.
                if (location.X >= MapSize.X ||
                    location.X <= 0 ||
                    location.Y >= MapSize.Y ||
                    location.Y <= 0)
                    break;

                // The widening writes one cell on each side of the centre, so it runs only when
                // the centre is at least one cell in from the far edges. Near those edges the
                // river stays one cell wide.
                if (location.X - 1 >= 0 &&
                   location.Y - 1 >= 0 &&
                   location.Y < MapSize.Y - 1 &&
                   location.X < MapSize.X - 1)
                {
                    // Next(5) yields 0 to 4. Values 0 to 2 leave only the centre cell, 3 adds the
                    // west, north and north-west cells to form a 2x2 block, and 4 also adds the
                    // east, south and south-east cells. So three steps in five paint one cell, one
                    // paints four, and one paints seven.
                    int randNum = Random.Next(5);
                    if (randNum > 2)
                    {
                        currentMap[location.X - 1, location.Y] = type;
                        currentMap[location.X, location.Y - 1] = type;
                        currentMap[location.X - 1, location.Y - 1] = type;

                        if (randNum > 3)
                        {
                            currentMap[location.X + 1, location.Y] = type;
                            currentMap[location.X, location.Y + 1] = type;
                            currentMap[location.X + 1, location.Y + 1] = type;

                            if (randNum > 4)
                            {
                                currentMap[location.X - 1, location.Y + 1] = type;
                                currentMap[location.X + 1, location.Y - 1] = type;
                            }
                        }
                    }
                }

                // The centre is painted whether or not the widening ran, so a river always forms a
                // connected chain of cells, even along the far edges.
                currentMap[location.X, location.Y] = type;
                // Storing the reverse of this step stops the next draw from walking straight back
                // onto the cell just left.
                dir = Opposite(nextdir);
            }
            // The array is changed in place and the same reference is returned, so the caller's
            // reassignment only keeps that reference.
            return currentMap;
        }

        /// <summary>
        /// Generate a region using Prim's Algorithm on the given tile map and return it with the region added.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="currentMap"></param>
        /// <returns></returns>
        private TileType[,] GeneratePrim(TileType type, ObjectCount objectCount, TileType[,] currentMap)
        {
            // limit counts the cells painted so far. boundedCount, drawn from objectCount through
            // GetCount, is the most cells this region can cover. A count of 0 returns the map
            // unchanged, without choosing a start cell or drawing more random numbers.
            int limit = 0;
            int boundedCount = GetCount(objectCount);
            if(boundedCount == 0) return currentMap;
            // The start cell lies anywhere inside MapSize and is redrawn until the matching entry
            // of the tiles grid is Plain. tiles is twice as large in each direction, so every
            // index drawn here is in range for it. Whatever currentMap already holds at the start
            // cell is overwritten, since only the neighbours are tested against currentMap.
            Point location = new Point(Random.Next(MapSize.X), Random.Next(MapSize.Y));
            while(tiles[location.X, location.Y].TileType != TileType.Plain)
            {
                location = new Point(Random.Next(MapSize.X), Random.Next(MapSize.Y));
            }
            while(true)
            {
                currentMap[location.X, location.Y] = type;
                // fringeTiles is rebuilt on every pass, so it holds only the current cell's
                // neighbours. The region therefore grows as a chain, each new cell leading to one
                // of its own plain neighbours, and it stops as soon as the current cell has none,
                // even if earlier cells still border plain ground.
                List<Point> fringeTiles = new List<Point>();
                List<Point> adjacentTiles = new List<Point>();
                // The four neighbour checks run in random order: each pass draws an index until it
                // finds one not yet searched. adjacentTiles thus ends up holding the in-bounds
                // neighbours in shuffled order. Cases 0 to 3 are west, east, north and south,
                // where north means a smaller Y.
                bool[] searchedDirections = { false, false, false, false };
                while (!searchedDirections[0] ||
                        !searchedDirections[1] ||
                            !searchedDirections[2] ||
                                !searchedDirections[3])
                {
                    int i = Random.Next(4);
                    while (searchedDirections[i])
                    {
                        i = Random.Next(4);
                    }
                    searchedDirections[i] = true;
                    switch (i)
                    {
                        case 0:
                            if (location.X > 0)
                                adjacentTiles.Add(new Point(location.X - 1, location.Y));
                            break;
                        case 1:
                            if (location.X < MapSize.X - 1)
                                adjacentTiles.Add(new Point(location.X + 1, location.Y));
                            break;
                        case 2:
                            if (location.Y > 0)
                                adjacentTiles.Add(new Point(location.X, location.Y - 1));
                            break;
                        case 3:
                            if (location.Y < MapSize.Y - 1)
                                adjacentTiles.Add(new Point(location.X, location.Y + 1));
                            break;
                    }
                }

                foreach (Point p in adjacentTiles)
                {
                    // Only neighbours still Plain in currentMap qualify, so growth never steps
                    // onto a cell painted by this region or an earlier layer.
                    if (!fringeTiles.Contains(p) && currentMap[p.X, p.Y] == TileType.Plain)
                        fringeTiles.Add(p);
                }
                // With boundedCount 5, the first painted cell raises limit to 1 and the fifth
                // raises it to 5, which fails the test below. So at most boundedCount cells are
                // painted, and fewer if the chain runs out of plain neighbours.
                limit++;

                if (fringeTiles.Count > 0 && limit < boundedCount)
                {
                    // Worked through with 3 fringe tiles: 3^6 is 729, Next gives 0 to 728, so l
                    // here is 1 to 729. On the next line Pow(l, -6) is 1 for l = 1 and below 1
                    // otherwise, so the int cast gives 1 or 0, minus one gives 0 or -1, and the
                    // clamp turns both into 0. The first fringe entry is therefore taken; because
                    // adjacentTiles was filled in shuffled order, that is a randomly chosen plain
                    // neighbour.
                    int l = (int)(Math.Pow(fringeTiles.Count, 6) - Random.Next((int)Math.Pow(fringeTiles.Count, 6)));
                    l = (int)MathHelper.Clamp((int)Math.Pow(l, -6) - 1, 0, fringeTiles.Count - 1);

                    location = fringeTiles[l];
                    fringeTiles.Remove(location);
                }
                else break;
            }
            return currentMap;
        }

        /// <summary>
        /// NextDouble returns a value in [0, 1), so results of 0.5 or more, half of that range,
        /// give true.
        /// </summary>
        private bool RandomBool
        {
            get { return Random.NextDouble() >= 0.5; }
        }

        /// <summary>
        /// Generate a new terrain.
        /// </summary>
        /// <param name="currentBiome"></param>
        public void Generate(int currentBiome)
        {
            // Passing through the CurrentBiome setter stores the argument one lower and clamped,
            // which selects the slot of every count table read below.
            CurrentBiome = currentBiome;
            tangleTimer = 0;
            // A random starting phase makes the initial pan drift point in a random direction. A
            // full cycle takes 50000 units of elapsed time.
            cameraPanTimer = ScreenManager.Random.Next(cameraPanTime);
            // Centres the tile grid on the window. The grid is TileSize times MapSize times two
            // pixels across, so half of it is TileSize times MapSize. With a window 1280 wide, for
            // example, the X offset is 640 - 1600 = -960.
            terrainOffset = new Vector2(Window.Width / 2 - TileSize.X * MapSize.X, Window.Height / 2 - TileSize.Y * MapSize.Y);
            terrainTempOffset = terrainOffset;
            // tileData and obstacleData hold one entry per coarse cell, half the tiles grid in
            // each direction, and start at each enum's default value.
            TileType[,] tileData = new TileType[MapSize.X, MapSize.Y];
            ObstacleType[,] obstacleData = new ObstacleType[MapSize.X, MapSize.Y];
            // ResetTerrain must run before the regions are grown, because GeneratePrim picks its
            // start cells by reading the tiles grid.
            this.ResetTerrain();

            // Rivers write cells regardless of their contents and are painted first. The later
            // region layers move only onto Plain cells, so they grow around the rivers and around
            // each other, overwriting earlier layers only at their own start cells.
            int riverCount = GetCount(RiverCount);
            for (int i = 0; i < riverCount; i++)
            {
                tileData = GenerateRiver(TileType.Water, tileData);
            }

            int lakeCount = GetCount(LakeCount);
            for (int i = 0; i < lakeCount; i++)
            {
                // Each lake's size level is an integer from 3 to 6 cast to ObjectCount, so lake
                // sizes do not depend on the biome tables. A value that GetCount does not list
                // would give a lake of no cells.
                tileData = GeneratePrim(TileType.Water, (ObjectCount)Random.Next(3, 7), tileData);
            }

            int grassCount = GetCount(GrassCount);
            for (int i = 0; i < grassCount; i++)
            {
                // Grass regions draw their size level from 2 to 6, so they can be smaller than
                // lakes.
                tileData = GeneratePrim(TileType.TallGrass, (ObjectCount)Random.Next(2, 7), tileData);
            }

            int pathCount = GetCount(PathCount);
            for (int i = 0; i < pathCount; i++)
            {
                // Each of the pathCount rounds grows a path only when RandomBool is true, so about
                // half of them add one.
                if (RandomBool)
                    tileData = GeneratePrim(TileType.Path, (ObjectCount)Random.Next(2, 7), tileData);
            }
            // Obstacles come after all the ground layers because placement rejects any footprint
            // whose ring touches water or tall grass. The order also sets priority: each kind must
            // keep clear of every obstacle placed before it, so flowers, flavour and patches claim
            // space ahead of rocks, logs, stumps, trees and misc.
            obstacleData = GenerateObstacles(ObstacleType.Flower, FlowerCount, obstacleData, tileData);
            obstacleData = GenerateObstacles(ObstacleType.Flavour, FlavourCount, obstacleData, tileData);
            obstacleData = GenerateObstacles(ObstacleType.Patch, PatchCount, obstacleData, tileData);
            obstacleData = GenerateObstacles(ObstacleType.Rock, RockCount, obstacleData, tileData);
            obstacleData = GenerateObstacles(ObstacleType.Log, LogCount, obstacleData, tileData);
            obstacleData = GenerateObstacles(ObstacleType.Stump, StumpCount, obstacleData, tileData);
            obstacleData = GenerateObstacles(ObstacleType.Tree, TreeCount, obstacleData, tileData);
            obstacleData = GenerateObstacles(ObstacleType.Misc, MiscCount, obstacleData, tileData);
            // Until this runs, every tile is Plain with no obstacle; only now do the coarse arrays
            // reach the tiles grid.
            GenerateAutoTile(tileData, obstacleData);
        }

        /// <summary>
        /// Places up to GetCount(objectCount) copies of one obstacle kind into currentObstacles and
        /// returns the same array. Each copy gets up to 2001 random positions; a position is
        /// accepted only when its footprint plus a surrounding ring holds no obstacle, water or
        /// tall grass. A copy that fails every attempt is skipped, and the loop moves on to the
        /// next one.
        /// </summary>
        private ObstacleType[,] GenerateObstacles(ObstacleType obstacleType, ObjectCount objectCount, ObstacleType[,] currentObstacles, TileType[,] currentMap)
        {
            int count = GetCount(objectCount);
            if (count <= 0)
                return currentObstacles;
            // Footprint in coarse cells as width by height. Kinds not listed, including Flower,
            // Flavour, Patch and Rock, take a single cell.
            Point size = new Point(1, 1);
            switch (obstacleType)
            {
                case ObstacleType.Log: size.X = 2; break;
                case ObstacleType.Stump: size.X = 2; size.Y = 2; break;
                case ObstacleType.Tree: size.X = 2; size.Y = 2; break;
                case ObstacleType.Misc: size.X = 2; size.Y = 2; break;
                case ObstacleType.Superstructure: size.X = 6; size.Y = 6; break;
            }
            for (int i = 0; i < count; i++)
            {
                int att = 0;
                while (true)
                {
                    // l ranges from 2 to MapSize.X - size.X - 2, and m from 2 to MapSize.Y -
                    // size.Y - 1. For a 2x2 tree on the 100 by 84 map, that is l 2..96 and m
                    // 2..81, so the widest ring scanned below, columns l - 2 to l + 3 and rows m -
                    // 1 to m + 2, stays inside the array: at most column 99 and row 83.
                    int l = Random.Next(MapSize.X - size.X - 3) + 2;
                    int m = Random.Next(MapSize.Y - size.Y - 2) + 2;
                    bool goahead = true;
                    // The scan covers the footprint plus a one-cell ring, widened to two columns
                    // at each side for trees. Obstacles placed this way never touch each other or
                    // any water or tall grass, though they may sit on or beside paths.
                    for (int j = l - 1 - ((obstacleType == ObstacleType.Tree) ? 1 : 0); j < l + size.X + 1 + ((obstacleType == ObstacleType.Tree) ? 1 : 0); j++)
                        for (int k = m - 1; k < m + size.Y + 1; k++)
                        {
                            if (currentObstacles[j, k] != ObstacleType.None ||
                                currentMap[j, k] == TileType.Water || 
                                currentMap[j, k] == TileType.TallGrass )
                            {
                                goahead = false;
                            }
                        }
                    if (goahead)
                    {
                        // The loops write only the footprint cells. The ring is kept clear but
                        // left as it was.
                        for (int l2 = l; l2 < l + size.X; l2++)
                            for (int m2 = m; m2 < m + size.Y; m2++)
                            {
                                currentObstacles[l2, m2] = obstacleType;
                            }
                        break;
                    }
                    // att counts failed positions. The first failure makes it 1, and the break
                    // comes once it reaches 2001, after 2001 attempts in all.
                    att++;
                    if (att > 2000) break;
                }
            }
            return currentObstacles;
        }

        /// <summary>
        /// Only X and Y of the position are used. For example, with terrainOffset (-960, -984), the
        /// point (100, 50) becomes (1060, 1034), and 1060 / 16 = 66.25 and 1034 / 16 = 64.625
        /// truncate to tile (66, 64). Truncation goes toward zero, so a point less than one tile
        /// left of or above the grid still maps to index 0. Indices beyond the tile grid, MapSize
        /// times two, return false.
        /// </summary>
        public bool isGrass(Vector3 slocation)
        {
            Vector2 LocV2 = new Vector2(slocation.X, slocation.Y);
            LocV2 -= terrainOffset;
            Point LocPnt;
            LocPnt.X = (int)(LocV2.X / Terrain.TileSize.X);
            LocPnt.Y = (int)(LocV2.Y / Terrain.TileSize.Y);
            if ((LocPnt.X >= this.MapSize.X * 2)||(LocPnt.X < 0)) return (false);
            if ((LocPnt.Y >= this.MapSize.Y * 2) || (LocPnt.Y < 0)) return (false);
            return (this.tiles[LocPnt.X, LocPnt.Y].TileType == TileType.TallGrass);
        }

        /// <summary>
        /// Same conversion and bounds as isGrass. It reads the type GenerateAutoTile stored in the
        /// tile, so it is true on every tile of a water cell, including widened river cells.
        /// </summary>
        public bool isWater(Vector3 slocation)
        {
            Vector2 LocV2 = new Vector2(slocation.X, slocation.Y);
            LocV2 -= terrainOffset;
            Point LocPnt;
            LocPnt.X = (int)(LocV2.X / Terrain.TileSize.X);
            LocPnt.Y = (int)(LocV2.Y / Terrain.TileSize.Y);
            if ((LocPnt.X >= this.MapSize.X * 2) || (LocPnt.X < 0)) return (false);
            if ((LocPnt.Y >= this.MapSize.Y * 2) || (LocPnt.Y < 0)) return (false);
            return (this.tiles[LocPnt.X, LocPnt.Y].TileType == TileType.Water);
        }

        /// <summary>
        /// Returns the screen rectangle of the tile under the point, shifted 8 pixels left. Tile
        /// (66, 64) with terrainOffset (-960, -984) gives X = 1056 - 8 - 960 = 88 and Y = 1024 -
        /// 984 = 40, in a 16 by 16 rectangle. Outside the grid the result is Rectangle.Empty.
        /// </summary>
        public Rectangle GetRectangle(Vector3 slocation)
        {
            Vector2 LocV2 = new Vector2(slocation.X, slocation.Y);
            LocV2 -= terrainOffset;
            Point LocPnt;
            LocPnt.X = (int)(LocV2.X / Terrain.TileSize.X);
            LocPnt.Y = (int)(LocV2.Y / Terrain.TileSize.Y);
            if ((LocPnt.X >= this.MapSize.X * 2) || (LocPnt.X < 0)) return (Rectangle.Empty);
            if ((LocPnt.Y >= this.MapSize.Y * 2) || (LocPnt.Y < 0)) return (Rectangle.Empty);
            return (new Rectangle(LocPnt.X * Terrain.TileSize.X - 8 + (int)terrainOffset.X, LocPnt.Y * Terrain.TileSize.Y + (int)terrainOffset.Y, Terrain.TileSize.X, Terrain.TileSize.Y));
        }

        /// <summary>
        /// True on every tile of a tree's 4x4 area and also on misc obstacles, since
        /// GenerateAutoTile stores both as Tree.
        /// </summary>
        public bool IsTree(Vector3 slocation)
        {
            Vector2 LocV2 = new Vector2(slocation.X, slocation.Y);
            LocV2 -= terrainOffset;
            Point LocPnt;
            LocPnt.X = (int)(LocV2.X / Terrain.TileSize.X);
            LocPnt.Y = (int)(LocV2.Y / Terrain.TileSize.Y);
            if ((LocPnt.X >= this.MapSize.X * 2) || (LocPnt.X < 0)) return (false);
            if ((LocPnt.Y >= this.MapSize.Y * 2) || (LocPnt.Y < 0)) return (false);
            return (this.tiles[LocPnt.X, LocPnt.Y].ObstacleType == ObstacleType.Tree);
        }

        /// <summary>
        /// Converts the pixel position to a tile index the same way as isGrass, then lets the Point
        /// overload do the bounds check and the test.
        /// </summary>
        public bool IsObstacle(Vector3 slocation)
        {
            Vector2 LocV2 = new Vector2(slocation.X, slocation.Y);
            LocV2 -= terrainOffset;
            Point LocPnt;
            LocPnt.X = (int)(LocV2.X / Terrain.TileSize.X);
            LocPnt.Y = (int)(LocV2.Y / Terrain.TileSize.Y);
            return (IsObstacle(LocPnt));
        }

        /// <summary>
        /// Takes tile indices, not pixels. Outside the grid it returns false. Flower, Flavour and
        /// Patch do not count as blocking, and neither does None; every other type, trees and misc
        /// included, does.
        /// </summary>
        public bool IsObstacle(Point location)
        {
            if ((location.X >= this.MapSize.X * 2) || (location.X < 0)) return (false);
            if ((location.Y >= this.MapSize.Y * 2) || (location.Y < 0)) return (false);
            return ((this.tiles[location.X, location.Y].ObstacleType != ObstacleType.None) && (this.tiles[location.X, location.Y].ObstacleType != ObstacleType.Flower) && (this.tiles[location.X, location.Y].ObstacleType != ObstacleType.Flavour) && (this.tiles[location.X, location.Y].ObstacleType != ObstacleType.Patch));
        }

        /// <summary>
        /// Replaces the tile grid with a new one, MapSize times two in each direction, so tile
        /// objects from the previous map are no longer used. Each tile knows its own index, starts
        /// Plain with no obstacle, and takes Options.CurrentBiome as given, without the minus-one
        /// mapping SetTerrain applies.
        /// </summary>
        public void ResetTerrain()
        {
            this.tiles = new Tile[MapSize.X * 2, MapSize.Y * 2];
            for (int i = 0; i < (this.MapSize.X * 2); i++)
                for (int j = 0; j < (this.MapSize.Y * 2); j++)
                {
                    tiles[i, j] = new Tile(new Point(i, j), 0, TileType.Plain, 0, ObstacleType.None, Options.CurrentBiome);
                }
        }

        /// <summary>
        /// Read by code outside this class to choose the water animation frame; only Tangle and
        /// Update change it here.
        /// </summary>
        public static Point CurrentWaterFrame
        {
            get { return m_currentWaterFrame; }
            private set { m_currentWaterFrame = value; }
        }
        /// <summary>
        /// The grass frame moves only while a tangle runs; normal updates leave it at (0, 0).
        /// </summary>
        public static Point CurrentGrassFrame
        {
            get { return m_currentGrassFrame; }
            private set { m_currentGrassFrame = value; }
        }

        /// <summary>
        /// Expands each coarse cell into the 2x2 tile block from (2i, 2j) to (2i + 1, 2j + 1).
        /// Every non-Plain cell gets a frame number for each quarter, chosen from which of its
        /// eight neighbours share its type. Then each cell's obstacle, if any, is written to its
        /// block, and to the blocks to the right and below when the obstacle's size needs them.
        /// </summary>
        private void GenerateAutoTile(TileType[,] tileData, ObstacleType[,] obstacleData)
        {
            for (int i = 0; i < tileData.GetLength(0); i++)
            {
                for (int j = 0; j < tileData.GetLength(1); j++)
                {
                    if (tileData[i, j] != TileType.Plain)
                    {
                        TileType type = tileData[i, j];
                        byte orientation00 = 0, orientation10 = 0, orientation01 = 0, orientation11 = 0;
                        bool hasNorth, hasSouth, hasEast, hasWest, hasNorthEast, hasNorthWest, hasSouthEast, hasSouthWest;
                        hasNorth = hasSouth = hasEast = hasWest = hasNorthEast = hasNorthWest = hasSouthEast = hasSouthWest = false;
                        // Each of the eight tests treats anything beyond the map edge as a
                        // different type, so regions touching the border get edge frames there.
                        // North is j - 1 and west is i - 1, matching the order of the tile grid's
                        // rows and columns.
                        if (i > 0 && j > 0 && tileData[i - 1, j - 1] == type)
                        {
                            hasNorthWest = true;
                        }
                        if (i > 0 && j < this.MapSize.Y - 1 && tileData[i - 1, j + 1] == type)
                        {
                            hasSouthWest = true;
                        }
                        if (j > 0 && i < this.MapSize.X - 1 && tileData[i + 1, j - 1] == type)
                        {
                            hasNorthEast = true;
                        }
                        if (i < this.MapSize.X - 1 && j < this.MapSize.Y - 1 && tileData[i + 1, j + 1] == type)
                        {
                            hasSouthEast = true;
                        }
                        if (i > 0 && tileData[i - 1, j] == type)
                        {
                            hasWest = true;
                        }
                        if (i < this.MapSize.X - 1 && tileData[i + 1, j] == type)
                        {
                            hasEast = true;
                        }
                        if (j > 0 && tileData[i, j - 1] == type)
                        {
                            hasNorth = true;
                        }
                        if (j < this.MapSize.Y - 1 && tileData[i, j + 1] == type)
                        {
                            hasSouth = true;
                        }

                        // A cell with no same-type neighbour north, south, east or west gets the
                        // fixed set 1, 2, 5, 6, whatever its diagonals hold.
                        if (!hasNorth && !hasSouth && !hasWest && !hasEast)
                        {
                            orientation00 = 1;
                            orientation10 = 2;
                            orientation01 = 5;
                            orientation11 = 6;
                        }
                        else
                        {
                            //TOP LEFT
                            if (hasNorth)
                            {
                                if (hasWest)
                                {
                                    if (hasNorthWest)
                                    {
                                        if (!hasEast && !hasSouth)
                                        {
                                            if (hasNorthEast || hasSouthWest)
                                            {
                                                orientation00 = 35;
                                            }
                                            else
                                            {
                                                orientation00 = 19;
                                            }
                                        }
                                        else
                                        {
                                            orientation00 = 19;
                                        }
                                    }
                                    else
                                    {
                                        if (!hasEast && !hasSouth)
                                        {
                                            if (hasNorthEast || hasSouthWest)
                                            {
                                                orientation00 = 25;
                                            }
                                            else
                                            {
                                                orientation00 = 3;
                                            }
                                        }
                                        else
                                        {
                                            orientation00 = 3;
                                        }
                                    }
                                }
                                else
                                {
                                    if (hasEast && !hasSouth)
                                    {
                                        if (hasSouthEast || hasNorthWest)
                                        {
                                            orientation00 = 33;
                                        }
                                        else
                                        {
                                            orientation00 = 17;
                                        }
                                    }
                                    else
                                    {
                                        orientation00 = 17;
                                    }
                                }
                            }
                            else
                            {
                                // Without a north neighbour, the top-left quarter is 11 when a
                                // west neighbour exists, and 9 otherwise, except for the 27 and 0
                                // variants picked by diagonals. A cell in a horizontal strip, with
                                // only west and east neighbours, gets 11 here.
                                if (hasWest)
                                {
                                    if (!hasEast)
                                    {
                                        if (hasSouth)
                                        {
                                            if (hasNorthWest || hasSouthEast)
                                            {
                                                orientation00 = 27;
                                            }
                                            else
                                            {
                                                orientation00 = 11;
                                            }
                                        }
                                        else
                                        {
                                            orientation00 = 11;
                                        }
                                    }
                                    else
                                    {
                                        orientation00 = 11;
                                    }
                                }
                                else
                                {
                                    if (hasEast)
                                    {
                                        if (hasSouth)
                                        {
                                            if (hasNorthEast || hasSouthWest)
                                            {
                                                orientation00 = 0;
                                            }
                                            else
                                            {
                                                orientation00 = 9;
                                            }
                                        }
                                        else
                                        {
                                            orientation00 = 9;
                                        }
                                    }
                                    else
                                    {
                                        orientation00 = 9;
                                    }
                                }
                            }
                            //TOP RIGHT
                            if (hasNorth)
                            {
                                if (hasEast)
                                {
                                    if (hasNorthEast)
                                    {
                                        if (!hasWest && !hasSouth)
                                        {
                                            if (hasSouthEast || hasNorthWest)
                                            {
                                                orientation10 = 34;
                                            }
                                            else
                                            {
                                                orientation10 = 18;
                                            }
                                        }
                                        else
                                        {
                                            orientation10 = 18;
                                        }
                                    }
                                    else
                                    {
                                        if (!hasWest && !hasSouth)
                                        {
                                            if (hasSouthEast || hasNorthWest)
                                            {
                                                orientation10 = 28;
                                            }
                                            else
                                            {
                                                orientation10 = 4;
                                            }
                                        }
                                        else
                                        {
                                            orientation10 = 4;
                                        }
                                    }
                                }
                                else
                                {
                                    if (hasWest && !hasSouth)
                                    {
                                        if (hasNorthEast || hasSouthWest)
                                        {
                                            orientation10 = 36;
                                        }
                                        else
                                        {
                                            orientation10 = 20;
                                        }
                                    }
                                    else
                                    {
                                        orientation10 = 20;
                                    }
                                }
                            }
                            else
                            {
                                // Without a north neighbour, the top-right quarter is 10 when an
                                // east neighbour exists, and 12 otherwise. The end cell of a
                                // horizontal strip with only a west neighbour therefore gets 12.
                                if (hasEast)
                                {
                                    if (!hasWest)
                                    {
                                        if (hasSouth)
                                        {
                                            if (hasNorthEast || hasSouthWest)
                                            {
                                                orientation10 = 26;
                                            }
                                            else
                                            {
                                                orientation10 = 10;
                                            }
                                        }
                                        else
                                        {
                                            orientation10 = 10;
                                        }
                                    }
                                    else
                                    {
                                        orientation10 = 10;
                                    }
                                }
                                else
                                {
                                    if (hasWest)
                                    {
                                        if (hasSouth)
                                        {
                                            if (hasSouthEast || hasNorthWest)
                                            {
                                                orientation10 = 0;
                                            }
                                            else
                                            {
                                                orientation10 = 12;
                                            }
                                        }
                                        else
                                        {
                                            orientation10 = 12;
                                        }
                                    }
                                    else
                                    {
                                        orientation10 = 12;
                                    }
                                }
                            }
                            //BOTTOM LEFT
                            if (hasSouth)
                            {
                                if (hasWest)
                                {
                                    if (hasSouthWest)
                                    {
                                        if (!hasNorth && !hasEast)
                                        {
                                            if (hasSouthEast || hasNorthWest)
                                            {
                                                orientation01 = 31;
                                            }
                                            else
                                            {
                                                orientation01 = 15;
                                            }
                                        }
                                        else
                                        {
                                            orientation01 = 15;
                                        }
                                    }
                                    else
                                    {
                                        if (!hasNorth && !hasEast)
                                        {
                                            if (hasSouthEast || hasNorthWest)
                                            {
                                                orientation01 = 37;
                                            }
                                            else
                                            {
                                                orientation01 = 7;
                                            }
                                        }
                                        else
                                        {
                                            orientation01 = 7;
                                        }
                                    }
                                }
                                else
                                {
                                    if (hasEast && !hasNorth)
                                    {
                                        if (hasNorthEast || hasSouthWest)
                                        {
                                            orientation01 = 29;
                                        }
                                        else
                                        {
                                            orientation01 = 13;
                                        }
                                    }
                                    else
                                    {
                                        orientation01 = 13;
                                    }
                                }
                            }
                            else
                            {
                                // Without a south neighbour, the bottom-left quarter is 23 when a
                                // west neighbour exists, and 21 otherwise. A horizontal-strip cell
                                // gets 23 here.
                                if (hasWest)
                                {
                                    if (!hasEast)
                                    {
                                        if (hasNorth)
                                        {
                                            if (hasNorthEast || hasSouthWest)
                                            {
                                                orientation01 = 39;
                                            }
                                            else
                                            {
                                                orientation01 = 23;
                                            }
                                        }
                                        else
                                        {
                                            orientation01 = 23;
                                        }
                                    }
                                    else
                                    {
                                        orientation01 = 23;
                                    }
                                }
                                else
                                {
                                    if (hasEast)
                                    {
                                        if (hasNorth)
                                        {
                                            if (hasSouthEast || hasNorthWest)
                                            {
                                                orientation01 = 0;
                                            }
                                            else
                                            {
                                                orientation01 = 21;
                                            }
                                        }
                                        else
                                        {
                                            orientation01 = 21;
                                        }
                                    }
                                    else
                                    {
                                        orientation01 = 21;
                                    }
                                }
                            }
                            //BOTTOM RIGHT
                            if (hasSouth)
                            {
                                if (hasEast)
                                {
                                    if (hasSouthEast)
                                    {
                                        if (!hasWest && !hasNorth)
                                        {
                                            if (hasNorthEast || hasSouthWest)
                                            {
                                                orientation11 = 30;
                                            }
                                            else
                                            {
                                                orientation11 = 14;
                                            }
                                        }
                                        else
                                        {
                                            orientation11 = 14;
                                        }
                                    }
                                    else
                                    {
                                        if (!hasWest && !hasNorth)
                                        {
                                            if (hasNorthEast || hasSouthWest)
                                            {
                                                orientation11 = 40;
                                            }
                                            else
                                            {
                                                orientation11 = 8;
                                            }
                                        }
                                        else
                                        {
                                            orientation11 = 8;
                                        }
                                    }
                                }
                                else
                                {
                                    if (hasWest && !hasNorth)
                                    {
                                        if (hasSouthEast || hasNorthWest)
                                        {
                                            orientation11 = 32;
                                        }
                                        else
                                        {
                                            orientation11 = 16;
                                        }
                                    }
                                    else
                                    {
                                        orientation11 = 16;
                                    }
                                }
                            }
                            else
                            {
                                // Without a south neighbour, the bottom-right quarter is 22 when
                                // an east neighbour exists, and 24 otherwise. A horizontal strip
                                // cell thus ends with 11, 10, 23, 22, and its west-only end cell
                                // with 11, 12, 23, 24.
                                if (hasEast)
                                {
                                    if (!hasWest)
                                    {
                                        if (hasNorth)
                                        {
                                            if (hasSouthEast || hasNorthWest)
                                            {
                                                orientation11 = 38;
                                            }
                                            else
                                            {
                                                orientation11 = 22;
                                            }
                                        }
                                        else
                                        {
                                            orientation11 = 22;
                                        }
                                    }
                                    else
                                    {
                                        orientation11 = 22;
                                    }
                                }
                                else
                                {
                                    if (hasWest)
                                    {
                                        if (hasNorth)
                                        {
                                            if (hasNorthEast || hasSouthWest)
                                            {
                                                orientation11 = 0;
                                            }
                                            else
                                            {
                                                orientation11 = 24;
                                            }
                                        }
                                        else
                                        {
                                            orientation11 = 24;
                                        }
                                    }
                                    else
                                    {
                                        orientation11 = 24;
                                    }
                                }
                            }
                        }
                        // orientation00 goes to the top-left tile, 10 to the top-right, 01 to the
                        // bottom-left and 11 to the bottom-right; the digits are the X and Y
                        // offsets. Plain cells skip this block and keep the state ResetTerrain
                        // gave them.
                        this.tiles[i * 2, j * 2].SetTile(orientation00, type);
                        this.tiles[i * 2 + 1, j * 2].SetTile(orientation10, type);
                        this.tiles[i * 2, j * 2 + 1].SetTile(orientation01, type);
                        this.tiles[i * 2 + 1, j * 2 + 1].SetTile(orientation11, type);
                    }
                    // The obstacle step runs for every cell, Plain or not.
                    ObstacleType obsType = obstacleData[i, j];
                    // The loops go column by column, i outer and j inner. For a multi-cell
                    // obstacle, the cell with the lowest i and j is therefore reached first and
                    // writes the whole tile area. The footprint's later cells then meet tiles
                    // already written by it at this NoObstacle test on their top-left tile.
                    if (this.tiles[i * 2, j * 2].NoObstacle)
                    switch (obsType)
                    {
                        case ObstacleType.Flower:
                            // Only the top-left tile of each 2x2 block takes a frame number; the
                            // other three get just the type. Flowers use frame 1 or 3, from
                            // Random.Next(2) * 2 + 1.
                            this.tiles[i * 2, j * 2].SetObstacle((byte)(Random.Next(2) * 2 + 1), ObstacleType.Flower);
                            this.tiles[i * 2 + 1, j * 2].SetObstacle(ObstacleType.Flower);
                            this.tiles[i * 2, j * 2 + 1].SetObstacle(ObstacleType.Flower);
                            this.tiles[i * 2 + 1, j * 2 + 1].SetObstacle(ObstacleType.Flower);
                            break;
                        case ObstacleType.Flavour:
                            // Flavour takes frame 1 to 4, since Random.Next(4) yields 0 to 3
                            // before the added 1.
                            this.tiles[i * 2, j * 2].SetObstacle((byte)(Random.Next(4) + 1), ObstacleType.Flavour);
                            this.tiles[i * 2 + 1, j * 2].SetObstacle(ObstacleType.Flavour);
                            this.tiles[i * 2, j * 2 + 1].SetObstacle(ObstacleType.Flavour);
                            this.tiles[i * 2 + 1, j * 2 + 1].SetObstacle(ObstacleType.Flavour);
                            break;
                        case ObstacleType.Patch:
                            // Patches likewise take frame 1 to 4.
                            this.tiles[i * 2, j * 2].SetObstacle((byte)(Random.Next(4) + 1), ObstacleType.Patch);
                            this.tiles[i * 2 + 1, j * 2].SetObstacle(ObstacleType.Patch);
                            this.tiles[i * 2, j * 2 + 1].SetObstacle(ObstacleType.Patch);
                            this.tiles[i * 2 + 1, j * 2 + 1].SetObstacle(ObstacleType.Patch);
                            break;
                        case ObstacleType.Rock:
                            // Rocks take frame 1 to 8.
                            this.tiles[i * 2, j * 2].SetObstacle((byte)(Random.Next(8) + 1), ObstacleType.Rock);
                            this.tiles[i * 2 + 1, j * 2].SetObstacle(ObstacleType.Rock);
                            this.tiles[i * 2, j * 2 + 1].SetObstacle(ObstacleType.Rock);
                            this.tiles[i * 2 + 1, j * 2 + 1].SetObstacle(ObstacleType.Rock);
                            break;
                        case ObstacleType.Log:
                            // A log spans two coarse cells across, four tile columns by two rows.
                            // The left block takes frame 1 and the right block frame 2. The writes
                            // at 2i + 2 and 2i + 3 stay in range because GenerateObstacles keeps a
                            // log's left cell at or below MapSize.X - 4.
                            this.tiles[i * 2, j * 2].SetObstacle(1, ObstacleType.Log);
                            this.tiles[i * 2 + 1, j * 2].SetObstacle(ObstacleType.Log);
                            this.tiles[i * 2, j * 2 + 1].SetObstacle(ObstacleType.Log);
                            this.tiles[i * 2 + 1, j * 2 + 1].SetObstacle(ObstacleType.Log);

                            this.tiles[i * 2 + 2, j * 2].SetObstacle(2, ObstacleType.Log);
                            this.tiles[i * 2 + 3, j * 2].SetObstacle(ObstacleType.Log);
                            this.tiles[i * 2 + 2, j * 2 + 1].SetObstacle(ObstacleType.Log);
                            this.tiles[i * 2 + 3, j * 2 + 1].SetObstacle(ObstacleType.Log);
                            break;
                        case ObstacleType.Stump:
                            // A stump fills four 2x2 blocks, a 4x4 tile area, with frames 1 and 2
                            // on the upper blocks and 5 and 6 on the lower ones.
                            this.tiles[i * 2, j * 2].SetObstacle(1, ObstacleType.Stump);
                            this.tiles[i * 2 + 1, j * 2].SetObstacle(ObstacleType.Stump);
                            this.tiles[i * 2, j * 2 + 1].SetObstacle(ObstacleType.Stump);
                            this.tiles[i * 2 + 1, j * 2 + 1].SetObstacle(ObstacleType.Stump);

                            this.tiles[i * 2 + 2, j * 2].SetObstacle(2, ObstacleType.Stump);
                            this.tiles[i * 2 + 3, j * 2].SetObstacle(ObstacleType.Stump);
                            this.tiles[i * 2 + 2, j * 2 + 1].SetObstacle(ObstacleType.Stump);
                            this.tiles[i * 2 + 3, j * 2 + 1].SetObstacle(ObstacleType.Stump);

                            this.tiles[i * 2, j * 2 + 2].SetObstacle(5, ObstacleType.Stump);
                            this.tiles[i * 2 + 1, j * 2 + 2].SetObstacle(ObstacleType.Stump);
                            this.tiles[i * 2, j * 2 + 3].SetObstacle(ObstacleType.Stump);
                            this.tiles[i * 2 + 1, j * 2 + 3].SetObstacle(ObstacleType.Stump);

                            this.tiles[i * 2 + 2, j * 2 + 2].SetObstacle(6, ObstacleType.Stump);
                            this.tiles[i * 2 + 3, j * 2 + 2].SetObstacle(ObstacleType.Stump);
                            this.tiles[i * 2 + 2, j * 2 + 3].SetObstacle(ObstacleType.Stump);
                            this.tiles[i * 2 + 3, j * 2 + 3].SetObstacle(ObstacleType.Stump);
                            break;
                        case ObstacleType.Tree:
                            // Trees fill the same 4x4 tile area as stumps, with the same frame
                            // numbers 1, 2, 5, 6, but under the Tree type that IsTree tests.
                            this.tiles[i * 2, j * 2].SetObstacle(1, ObstacleType.Tree);
                            this.tiles[i * 2 + 1, j * 2].SetObstacle(ObstacleType.Tree);
                            this.tiles[i * 2, j * 2 + 1].SetObstacle(ObstacleType.Tree);
                            this.tiles[i * 2 + 1, j * 2 + 1].SetObstacle(ObstacleType.Tree);

                            this.tiles[i * 2 + 2, j * 2].SetObstacle(2, ObstacleType.Tree);
                            this.tiles[i * 2 + 3, j * 2].SetObstacle(ObstacleType.Tree);
                            this.tiles[i * 2 + 2, j * 2 + 1].SetObstacle(ObstacleType.Tree);
                            this.tiles[i * 2 + 3, j * 2 + 1].SetObstacle(ObstacleType.Tree);

                            this.tiles[i * 2, j * 2 + 2].SetObstacle(5, ObstacleType.Tree);
                            this.tiles[i * 2 + 1, j * 2 + 2].SetObstacle(ObstacleType.Tree);
                            this.tiles[i * 2, j * 2 + 3].SetObstacle(ObstacleType.Tree);
                            this.tiles[i * 2 + 1, j * 2 + 3].SetObstacle(ObstacleType.Tree);

                            this.tiles[i * 2 + 2, j * 2 + 2].SetObstacle(6, ObstacleType.Tree);
                            this.tiles[i * 2 + 3, j * 2 + 2].SetObstacle(ObstacleType.Tree);
                            this.tiles[i * 2 + 2, j * 2 + 3].SetObstacle(ObstacleType.Tree);
                            this.tiles[i * 2 + 3, j * 2 + 3].SetObstacle(ObstacleType.Tree);

                            // Canopy pieces 1 to 12 go on every second tile in columns 2i - 2 to
                            // 2i + 4 and rows 2j - 4 to 2j. That is a four by three arrangement,
                            // numbered row by row, running from one coarse cell left of the trunk
                            // to one cell right of it and from two cells above the trunk down to
                            // its top row. The i and j tests skip pieces that would fall at
                            // negative indices near the top or left edge.
                            if (j >= 2)
                            {
                                if (i >= 1)
                                    this.tiles[i * 2 - 2, j * 2 - 4].SetCanopy(1);
                                this.tiles[i * 2, j * 2 - 4].SetCanopy(2);
                                this.tiles[i * 2 + 2, j * 2 - 4].SetCanopy(3);
                                this.tiles[i * 2 + 4, j * 2 - 4].SetCanopy(4);
                            }
                            if (j >= 1)
                            {
                                if (i >= 1)
                                    this.tiles[i * 2 - 2, j * 2 - 2].SetCanopy(5);
                                this.tiles[i * 2, j * 2 - 2].SetCanopy(6);
                                this.tiles[i * 2 + 2, j * 2 - 2].SetCanopy(7);
                                this.tiles[i * 2 + 4, j * 2 - 2].SetCanopy(8);
                            }
                            if (i >= 1)
                                this.tiles[i * 2 - 2, j * 2].SetCanopy(9);
                            this.tiles[i * 2, j * 2].SetCanopy(10);
                            this.tiles[i * 2 + 2, j * 2].SetCanopy(11);
                            this.tiles[i * 2 + 4, j * 2].SetCanopy(12);
                            break;
                        case ObstacleType.Misc:
                            // Misc is written as ObstacleType.Tree with frames 3, 4, 7, 8, so
                            // IsTree and IsObstacle report it as a tree. Only two canopy pieces,
                            // 13 and 14, sit one coarse cell above it.
                            this.tiles[i * 2, j * 2].SetObstacle(3, ObstacleType.Tree);
                            this.tiles[i * 2 + 1, j * 2].SetObstacle(ObstacleType.Tree);
                            this.tiles[i * 2, j * 2 + 1].SetObstacle(ObstacleType.Tree);
                            this.tiles[i * 2 + 1, j * 2 + 1].SetObstacle(ObstacleType.Tree);

                            this.tiles[i * 2 + 2, j * 2].SetObstacle(4, ObstacleType.Tree);
                            this.tiles[i * 2 + 3, j * 2].SetObstacle(ObstacleType.Tree);
                            this.tiles[i * 2 + 2, j * 2 + 1].SetObstacle(ObstacleType.Tree);
                            this.tiles[i * 2 + 3, j * 2 + 1].SetObstacle(ObstacleType.Tree);

                            this.tiles[i * 2, j * 2 + 2].SetObstacle(7, ObstacleType.Tree);
                            this.tiles[i * 2 + 1, j * 2 + 2].SetObstacle(ObstacleType.Tree);
                            this.tiles[i * 2, j * 2 + 3].SetObstacle(ObstacleType.Tree);
                            this.tiles[i * 2 + 1, j * 2 + 3].SetObstacle(ObstacleType.Tree);

                            this.tiles[i * 2 + 2, j * 2 + 2].SetObstacle(8, ObstacleType.Tree);
                            this.tiles[i * 2 + 3, j * 2 + 2].SetObstacle(ObstacleType.Tree);
                            this.tiles[i * 2 + 2, j * 2 + 3].SetObstacle(ObstacleType.Tree);
                            this.tiles[i * 2 + 3, j * 2 + 3].SetObstacle(ObstacleType.Tree);
                            if (j >= 1)
                            {
                                this.tiles[i * 2, j * 2 - 2].SetCanopy(13);
                                this.tiles[i * 2 + 2, j * 2 - 2].SetCanopy(14);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Update the terrain.
        /// </summary>
        /// <param name="elapsedTime"></param>
        /// <param name="move"></param>
        public void Update(int elapsedTime, bool move)
        {
            // The pan step is a unit vector at angle 2π times cameraPanTimer / cameraPanTime: (1,
            // 0) at timer 0, (0, 1) at 12500 and (-1, 0) at 25000. Elapsed time turns only the
            // direction; each call moves one pixel. The offset therefore traces a loop whose
            // length in pixels roughly equals the number of Update calls in one 50000 unit cycle.
            if (move)
            {
                cameraPanTimer += elapsedTime;
                cameraPanTimer %= cameraPanTime;
                Vector2 terrainMove = new Vector2((float)Math.Cos((float)cameraPanTimer / (float)cameraPanTime * 2 * Math.PI), (float)Math.Sin((float)cameraPanTimer / (float)cameraPanTime * 2 * Math.PI));
                terrainTempOffset += terrainMove;
                // The (int) casts truncate toward zero, so a temp offset of -960.7 gives -960. The
                // fraction survives in terrainTempOffset.
                terrainOffset.X = (int)terrainTempOffset.X;
                terrainOffset.Y = (int)terrainTempOffset.Y;
            }
            // While tangled, frames still step only after more than 80 units have gathered, but
            // they follow the tangle sequence rather than the plain water loop.
            if (tangleTimer > 0)
            {
                tangleTimer -= elapsedTime;
                timeSinceLastFrame += elapsedTime;

                if (timeSinceLastFrame > 80)
                {
                    timeSinceLastFrame = 0;
                    Point newWater = CurrentWaterFrame;
                    Point newGrass = CurrentGrassFrame;
                    // The grass column goes from 0 through 1 to 2 and then holds there until the
                    // closing phase below.
                    if (newGrass.X <= 1)
                        newGrass.X++;
                    // Water starts at (0, 5), set by Tangle, and steps through columns 1, 2 and 3.
                    // When it reaches column 4 it jumps to (0, 4), and from there it loops columns
                    // 0 to 7 of row 4 until the closing phase.
                    newWater.X++;
                    if (newWater.Y == 5 && newWater.X >= 4)
                        newWater = new Point(0, 4);
                    else
                        if (newWater.X >= 8)
                            newWater.X = 0;
                    // In the last 160 units, water shows (5, 0) and grass column 0; in the last
                    // 60, grass switches to column 3. These checks run only on frame ticks, about
                    // every 80 units.
                    if (tangleTimer <= 160)
                    {
                        newWater = new Point(5, 0);
                        newGrass.X = 0;
                        if (tangleTimer <= 60)
                            newGrass.X = 3;
                    }
                    CurrentWaterFrame = newWater;
                    CurrentGrassFrame = newGrass;
                }

                // Once the timer reaches zero or below, both frames go back to (0, 0). That also
                // resets the grass row Tangle set and puts water back on row 0 for the normal
                // loop.
                if (tangleTimer <= 0)
                {
                    CurrentWaterFrame = new Point(0, 0);
                    CurrentGrassFrame = new Point(0, 0);
                }
            }
            else
            {
                // Outside a tangle, only the water column moves, cycling 0 to 7 on its current
                // row. The grass frame is left alone.
                timeSinceLastFrame += elapsedTime;
                if (timeSinceLastFrame > 80)
                {
                    timeSinceLastFrame = 0;

                    //Update water tileset frame.
                    Point newWater = CurrentWaterFrame;
                    newWater.X++;
                    if (newWater.X >= 8)
                    {
                        newWater.X = 0;
                    }
                    CurrentWaterFrame = newWater;
                }
            }
        }
        /// <summary>
        /// X is the animation column and Y the row. The fields are static, so every instance and
        /// every tile shares one animation state; Tangle and Update write it through the private
        /// setters.
        /// </summary>
        public static Point m_currentWaterFrame;
        public static Point m_currentGrassFrame;

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Rectangle zoom, Biome biome)
        {
            // Scale from the zoom rectangle to the window. A 640 by 360 zoom in a 1280 by 720
            // window gives (2, 2).
            Vector2 squishRatio = new Vector2(Window.Width / (float)zoom.Width, Window.Height / (float)zoom.Height);
            Vector2 zoomOffset = new Vector2(terrainOffset.X - zoom.X, terrainOffset.Y - zoom.Y);
            // First visible tile in each direction. With zoomOffset.X at -960, 960 / 16 = 60, so
            // column 60. A positive zoomOffset, with the grid starting inside the view, gives a
            // negative quotient that the Max raises to 0.
            Point blitStart = new Point((int)Math.Max(zoomOffset.X / -Terrain.TileSize.X, 0),
                                            (int)Math.Max(zoomOffset.Y / -Terrain.TileSize.Y, 0));
            // One past the last tile drawn, capped at the grid size of MapSize times two. With a
            // window 1280 wide and zoomOffset.X at -960, (1280 + 960) / 16 = 140, so columns 60 to
            // 139 are drawn.
            Point blitEnd = new Point((int)Math.Min((Window.Width - zoomOffset.X) / Terrain.TileSize.X,
                                                      MapSize.X * 2),
                                          (int)Math.Min((Window.Height - zoomOffset.Y) / Terrain.TileSize.Y,
                                                        MapSize.Y * 2));

            // Only the four named biomes draw tiles; any other value falls through the switch and
            // draws nothing.
            switch (biome)
            {
                // The random biome draws nothing here.
                case Biome.Random:
                    break;
                case Biome.Wood:
                    {
                        // The test covers only this biome's object texture; when it is null,
                        // nothing is drawn for this biome, ground included.
                        if (woodTexture != null)
                        {
                            for (int i = blitStart.X; i < blitEnd.X; i++)
                            for (int j = blitStart.Y; j < blitEnd.Y; j++)
                            {
                                tiles[i, j].Draw(spriteBatch, zoomOffset, squishRatio, waterTexture, autoTileTexture, woodTexture);
                            }
                        }
                        break;                        
                    }
                case Biome.Mire:
                    {
                        if (mireTexture != null)
                        {
                            for (int i = blitStart.X; i < blitEnd.X; i++)
                                for (int j = blitStart.Y; j < blitEnd.Y; j++)
                                {
                                    tiles[i, j].Draw(spriteBatch, zoomOffset, squishRatio, waterTexture, autoTileTexture, mireTexture);
                                }
                        }
                        break;
                    }
                case Biome.Ruin:
                    {
                        if (ruinTexture != null)
                        {
                            for (int i = blitStart.X; i < blitEnd.X; i++)
                                for (int j = blitStart.Y; j < blitEnd.Y; j++)
                                {
                                    tiles[i, j].Draw(spriteBatch, zoomOffset, squishRatio, waterTexture, autoTileTexture, ruinTexture);
                                }
                        }
                        break;
                    }
                case Biome.Dune:
                    {
                        if (duneTexture != null)
                        {
                            for (int i = blitStart.X; i < blitEnd.X; i++)
                                for (int j = blitStart.Y; j < blitEnd.Y; j++)
                                {
                                    tiles[i, j].Draw(spriteBatch, zoomOffset, squishRatio, waterTexture, autoTileTexture, duneTexture);
                                }
                        }
                        break;
                    }

            }
        }
        /// <summary>
        /// Turns a level into a random amount. Random.Next excludes its upper bound, so Few gives 2
        /// to 4, Some 5 to 9, Several 10 to 19, Plenty 20 to 29, Lots 50 to 59 and Tons 60 to 79.
        /// None returns 0 without drawing a random number. A value that no case names leaves both
        /// bounds at 0, and Random.Next(0, 0) returns 0.
        /// </summary>
        private int GetCount(ObjectCount count)
        {
            int lower = 0;
            int upper = 0;
            switch(count)
            {
                case ObjectCount.None:
                    return 0;
                case ObjectCount.Few: 
                    lower = 2; upper = 5;
                    break;
                case ObjectCount.Some:
                    lower = 5; upper = 10;
                    break;
                case ObjectCount.Several:
                    lower = 10; upper = 20;
                    break;
                case ObjectCount.Plenty:
                    lower = 20; upper = 30;
                    break;
                case ObjectCount.Lots:
                    lower = 50; upper = 60;
                    break;
                case ObjectCount.Tons:
                    lower = 60; upper = 80;
                    break;
            }
            return Random.Next(lower, upper);
        }
    }
}
