/*
 * Drives a computer-controlled Player. Each Update advances a set of timers, and each timer that
 * fires runs one decision: picking a target, re-rolling a movement mood, facing, attacking,
 * casting either ability, or rebuilding a path. Paths come from a Grid of walkable cells, which is
 * refreshed from the terrain and from hostile effects in effectSprites. The search runs in
 * terrain-relative pixels, and the result is shifted back into world coordinates. Difficulty feeds
 * Difference, which is added to most timer offsets, and also sets attack and casting reach.
 * Initialize must run before Update, because it sets the terrain, the grid and every timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;


namespace Grand_Class_Melee
{
    public class CPUPlayer : Player
    {
        #region Variables and Properties
        /// <summary>
        /// Count is not a mood; it only sizes the odds array in GetOdds so that weights can be
        /// indexed by mood value.
        /// </summary>
        enum MovementMood { GetClose, GetFar, StayStill, Count }
        enum PreferedTarget { Closest, Weakest, Strongest }

        /// <summary>
        /// Rolled in Initialize and again each time movementTimer fires; it decides which
        /// destination the path step sends the bot to.
        /// </summary>
        MovementMood movementMood;
        PreferedTarget perferedTarget;

        public Difficulty Difficulty { get; set; }
        public Personality Personality { get; set; }
        /// <summary>
        /// Waypoints in world coordinates, consumed from the front as the bot comes within 24 units
        /// of each.
        /// </summary>
        public List<Vector2> movementVectors = new List<Vector2>();
        /// <summary>
        /// Read by UpdateTerrain, which blocks the cells these effects cover; Initialize replaces
        /// the list with an empty one.
        /// </summary>
        public List<Effect> effectSprites = new List<Effect>();

        /// <summary>
        /// Walkability map with one byte per 32-unit cell: a weight above zero means passable and
        /// zero means blocked, and the size of a nonzero weight is not used otherwise.
        /// </summary>
        public struct Grid
        {
            public Rectangle Size;
            public byte[,] Weight;

            public Grid(int x, int y, byte defaultValue = 0)
            {
                Size = new Rectangle(0, 0, x, y);
                Weight = new byte[x, y];

                for (int X = 0; X < x; X++)
                {
                    for (int Y = 0; Y < y; Y++)
                    {
                        Weight[X, Y] = defaultValue;
                    }
                }
            }

            /// <summary>
            /// Converts positions to cells by dividing by 32, then maps each cell of the result
            /// back to the point (x*32+14, y*32+16) inside it. For example, start (70, 100) becomes
            /// cell (2, 3), whose waypoint is (78, 112). Positions must already be relative to the
            /// grid, which is why Update subtracts terrain.terrainOffset first.
            /// </summary>
            public List<Vector2> Pathfind(Vector2 start, Vector2 end)
            {
                List<Point> output = Pathfind(new Point((int)start.X / 32, (int)start.Y / 32), new Point((int)end.X / 32, (int)end.Y / 32));
                List<Vector2> newOut = new List<Vector2>();
                for (int i = 0; i < output.Count; i++)
                {
                    newOut.Add(new Vector2(output[i].X * 32 + 14, output[i].Y * 32 + 16));
                }
                return newOut;
            }

            /// <summary>
            /// A-star search in which every step, straight or diagonal, costs 1 and the estimate is
            /// the Manhattan distance to end. Each round expands the open node with the lowest
            /// predicted distance; reaching end rebuilds the route from cameFrom, start included.
            /// At most 50 nodes are expanded, so a long or blocked route returns an empty list.
            /// When start equals end the result is just the end cell.
            /// </summary>
            public List<Point> Pathfind(Point start, Point end)
            {
                var closedSet = new List<Point>();
                var openSet = new List<Point>() { start };
                var cameFrom = new Dictionary<Point, Point>();
                var calculatedDistance = new Dictionary<Point, int>();
                var predictedDistance = new Dictionary<Point, float>();
                calculatedDistance.Add(start, 0);
                predictedDistance.Add(start, Math.Abs(start.X - end.X) + Math.Abs(start.Y - end.Y));
                int safeGuard = 0;
                while (openSet.Count > 0 && safeGuard < 50)
                {
                    safeGuard++;
                    // OrderBy is stable, so among equal predictions the node added to the open
                    // list earliest is expanded first.
                    var current = openSet.OrderBy(p => predictedDistance[p]).First();
                    if (current.X == end.X && current.Y == end.Y)
                    {
                        return ReconstructPath(cameFrom, end);
                    }
                    openSet.Remove(current);
                    closedSet.Add(current);

                    foreach (var neighbor in GetNeighborNodes(current))
                    {
                        var tempG = calculatedDistance[current] + 1;

                        // A closed neighbour is reconsidered only if this route reaches it in
                        // fewer steps; every closed node already has a recorded distance, so that
                        // lookup always finds a key.
                        if (!closedSet.Contains(neighbor) || tempG < calculatedDistance[neighbor])
                        {
                            if (!calculatedDistance.ContainsKey(neighbor) || tempG < calculatedDistance[neighbor])
                            {
                                if (cameFrom.Keys.Contains(neighbor))
                                {
                                    cameFrom[neighbor] = current;
                                }
                                else
                                {
                                    cameFrom.Add(neighbor, current);
                                }
                                calculatedDistance[neighbor] = tempG;
                                // Stores steps so far plus Manhattan distance; the start node
                                // alone holds only the Manhattan term, which does not matter since
                                // it is expanded first.
                                predictedDistance[neighbor] = calculatedDistance[neighbor] + Math.Abs(neighbor.X - end.X) + Math.Abs(neighbor.Y - end.Y);

                                if (!openSet.Contains(neighbor))
                                {
                                    openSet.Add(neighbor);
                                }
                            }
                        }
                    }
                }
                //Failure, no path.
                return new List<Point>();
            }

            /// <summary>
            /// Returns up to eight neighbours. The four straight ones count when inside the grid
            /// and passable; each diagonal counts only when both straight cells beside it are
            /// passable too, so a path never cuts the corner of a blocked cell.
            /// </summary>
            private IEnumerable<Point> GetNeighborNodes(Point node)
            {
                List<Point> neighborNodes = new List<Point>();
                bool up = false, down = false, left = false, right = false;
                up = node.Y > 0 && Weight[node.X, node.Y - 1] > 0;
                down = node.Y < Weight.GetLength(1) - 1 && Weight[node.X, node.Y + 1] > 0;
                left = node.X > 0 && Weight[node.X - 1, node.Y] > 0;
                right = node.X < Weight.GetLength(0) - 1 && Weight[node.X + 1, node.Y] > 0;

                if (up) { neighborNodes.Add(new Point(node.X, node.Y - 1)); }
                if (down) { neighborNodes.Add(new Point(node.X, node.Y + 1)); }
                if (left) { neighborNodes.Add(new Point(node.X - 1, node.Y)); }
                if (right) { neighborNodes.Add(new Point(node.X + 1, node.Y)); }

                if (up && left && Weight[node.X - 1, node.Y - 1] > 0) { neighborNodes.Add(new Point(node.X - 1, node.Y - 1)); }
                if (up && right && Weight[node.X + 1, node.Y - 1] > 0) { neighborNodes.Add(new Point(node.X + 1, node.Y - 1)); }
                if (down && left && Weight[node.X - 1, node.Y + 1] > 0) { neighborNodes.Add(new Point(node.X - 1, node.Y + 1)); }
                if (down && right && Weight[node.X + 1, node.Y + 1] > 0) { neighborNodes.Add(new Point(node.X + 1, node.Y + 1)); }

                return neighborNodes;
            }

            /// <summary>
            /// Follows predecessors back to the cell with no cameFrom entry (the start) and appends
            /// on the way out, so the list runs from start to current. Recursion depth equals the
            /// path length, which the 50-node search bounds.
            /// </summary>
            private List<Point> ReconstructPath(Dictionary<Point, Point> cameFrom, Point current)
            {
                if (!cameFrom.Keys.Contains(current))
                {
                    return new List<Point>() { current };
                }
                var newOut = ReconstructPath(cameFrom, cameFrom[current]);
                newOut.Add(current);
                return newOut;
            }
        }
        /// <summary>
        /// A struct field whose Weight array is a reference, so UpdateTerrain edits the cells in
        /// place.
        /// </summary>
        public Grid grid;


        /// <summary>
        /// Update advances every timer in this list once per call, before checking which have
        /// fired.
        /// </summary>
        List<Timer> timers;
        Timer movementTimer, pathTimer, getClosestTimer, targetChangeTimer, attackTimer, directionTimer, primaryCastTimer, secondaryCastTimer, terrainTimer;
        Vector2 targetLocation;
        /// <summary>
        /// Destination for the GetFar mood, in world coordinates; Z is always 0.
        /// </summary>
        Vector3 randomLocation;
        /// <summary>
        /// currentTarget drives paths and default facing; closestPlayer drives attacks and
        /// close-range facing, and getClosestTimer refreshes it.
        /// </summary>
        Player currentTarget, closestPlayer;
        /// <summary>
        /// amountMoved and updateTime measure progress over a time window at the end of Update to
        /// detect a stuck bot.
        /// </summary>
        float amountMoved;
        int updateTime;
        Terrain terrain;
        Direction currentDirection;
        #endregion

        #region Initiation
        /// <summary>
        /// Reseeds random from seed, so the job choice and later rolls repeat for the same seed
        /// under the same calls. Personality comes from the chosen job, so GetOdds and Range depend
        /// on it.
        /// </summary>
        public CPUPlayer(PlayerIndex playerIndex, int seed, Difficulty difficulty)
            : base(playerIndex, ControllerType.None, seed)
        {
            random = new Random(seed);
            Difficulty = difficulty;
            SetRandomJob(null);
            Personality = Job.Personality;
        }

        /// <summary>
        /// Rebuilds every cell from scratch on each call. Cells where the terrain reports an
        /// obstacle at twice the cell index become 0 and all others become 1. Cells under harmful
        /// effects whose enemy list includes this player are then cleared to 0, so the path search
        /// routes around them.
        /// </summary>
        void UpdateTerrain()
        {
            for (int gridX = 0; gridX < grid.Weight.GetLength(0); gridX++)
            {
                for (int gridY = 0; gridY < grid.Weight.GetLength(1); gridY++)
                {
                    if (terrain.IsObstacle(new Point(gridX * 2, gridY * 2)))
                    {
                        grid.Weight[gridX, gridY] = 0;
                    }
                    else
                    {
                        grid.Weight[gridX, gridY] = 1;
                    }
                }
            }

            List<Player> targets;
            Rectangle hitBox;
            Vector3 move;
            int x, xg, y, yg;
            foreach (Effect effect in effectSprites)
            {
                if (effect.StatChanges.Length > 0 && !effect.Benign)
                {
                    targets = new List<Player>();
                    if (effect.Target == Target.Enemy)
                    {
                        //only want to hear effects done on us
                        targets = PlayerManager.EnemyPlayers(effect.PlayerIndex);
                    }
                    // targets is left empty unless the effect targets enemies, so only effects
                    // whose enemy list includes this player block cells.
                    if (targets.Contains(this))
                    {
                        hitBox = effect.HitBox;
                        move = effect.MovementVector;
                        //if attack is moving then figure out what the origin point was
                        if (move.Length() > 1 && !effect.IsBeam)
                        {
                            // Grows the box by 20 movement steps on each axis, in the direction of
                            // travel. For move (3, -2), xMin 0, xMax 60, yMin -40 and yMax 0, so
                            // the box gains 60 units to the right and 40 upward.
                            int yMin = (int)Math.Min(move.Y * 20, 0);
                            int yMax = (int)Math.Max(move.Y * 20, 0);
                            int xMin = (int)Math.Min(move.X * 20, 0);
                            int xMax = (int)Math.Max(move.X * 20, 0);
                            hitBox = new Rectangle(hitBox.X + xMin, hitBox.Y + yMin, hitBox.Width + xMax - xMin, hitBox.Height + yMax - yMin);
                        }
                        // Samples the box every 32 units from its left and top edges, inclusive.
                        // Each sample is shifted into grid space, has 16 added, and is truncated
                        // by 32; a sample at grid-relative x 20 therefore maps to cell 1. Clamping
                        // makes effects partly off the map mark the edge cells.
                        for (x = hitBox.Left; x <= hitBox.Right; x += 32)
                        {
                            for (y = hitBox.Top; y <= hitBox.Bottom; y += 32)
                            {
                                xg = (int)MathHelper.Clamp((int)((x - terrain.terrainOffset.X + 16) / 32f), 0, grid.Weight.GetLength(0) - 1);
                                yg = (int)MathHelper.Clamp((int)((y - terrain.terrainOffset.Y + 16) / 32f), 0, grid.Weight.GetLength(1) - 1);
                                grid.Weight[xg, yg] = 0;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Crazy bots also get the CrazyComputer status at the start of each round, after the base
        /// setup.
        /// </summary>
        public override void StartRound(Job job, Ability secondaryAbility)
        {
            base.StartRound(job, secondaryAbility);
            if (Difficulty == Difficulty.Crazy)
            {
                addStatus(Status.CrazyComputer, 0);
            }
        }

        /// <summary>
        /// Must run before the first Update. It binds the terrain and builds the grid at the map
        /// size with every cell passable before UpdateTerrain overwrites it. It then rolls a mood
        /// and a preferred target and creates the timers.
        /// </summary>
        public void Initialize(Terrain terrain)
        {
            this.terrain = terrain;
            grid = new Grid(terrain.MapSize.X, terrain.MapSize.Y, 1);
            UpdateTerrain();
            movementMood = RandomMovmentMood;
            perferedTarget = RandomPreferedTarget;
            movementTimer = new Timer(500);
            pathTimer = new Timer(0);
            getClosestTimer = new Timer(500);
            targetChangeTimer = new Timer(4000);
            attackTimer = new Timer(25);
            directionTimer = new Timer(150);
            primaryCastTimer = new Timer(500);
            secondaryCastTimer = new Timer(500);
            terrainTimer = new Timer(0);
            // Only these two timers are triggered during setup; currentTarget and closestPlayer
            // stay null until their steps run, and later steps such as facing read them.
            getClosestTimer.TriggerTimer();
            targetChangeTimer.TriggerTimer();
            effectSprites = new List<Effect>();
            // The order of this list does not matter: Update advances all the timers first, then
            // checks them in its own fixed order.
            timers = new List<Timer>();
            timers.Add(movementTimer);
            timers.Add(pathTimer);
            timers.Add(getClosestTimer);
            timers.Add(targetChangeTimer);
            timers.Add(attackTimer);
            timers.Add(directionTimer);
            timers.Add(primaryCastTimer);
            timers.Add(secondaryCastTimer);
            timers.Add(terrainTimer);
        }

        /// <summary>
        /// Returns the nearest living enemy by distance between middle positions; on a tie the
        /// earlier enemy in the list wins. With no living enemy it returns currentTarget unchanged,
        /// which may be null.
        /// </summary>
        Player ClosestPlayer
        {
            get
            {
                float distance = float.MaxValue;
                Player player = currentTarget;
                List<Player> enemies = PlayerManager.EnemyPlayers(PlayerIndex);
                float foundDistance;
                foreach (Player enemy in enemies)
                {
                    if (enemy.NotDead)
                    {
                        foundDistance = Vector2.Distance(enemy.MiddlePosition, MiddlePosition);
                        if (foundDistance < distance)
                        {
                            player = enemy;
                            distance = foundDistance;
                        }
                    }
                }
                return player;
            }
        }

        /// <summary>
        /// Returns the living enemy with the lowest Health, falling back to currentTarget when
        /// there is none.
        /// </summary>
        Player WeakestPlayer
        {
            get
            {
                double distance = double.MaxValue;
                Player player = currentTarget;
                List<Player> enemies = PlayerManager.EnemyPlayers(PlayerIndex);
                foreach (Player enemy in enemies)
                {
                    if (enemy.NotDead && enemy.Health < distance)
                    {
                        distance = enemy.Health;
                        player = enemy;
                    }
                }
                return player;
            }
        }

        /// <summary>
        /// Returns the enemy with the highest positive Health; it filters on Health &gt; 0 rather
        /// than NotDead, and falls back to currentTarget.
        /// </summary>
        Player StrongestPlayer
        {
            get
            {
                double distance = 0;
                Player player = currentTarget;
                List<Player> enemies = PlayerManager.EnemyPlayers(PlayerIndex);
                foreach (Player enemy in enemies)
                {
                    if (enemy.Health > 0 && enemy.Health > distance)
                    {
                        distance = enemy.Health;
                        player = enemy;
                    }
                }
                return player;
            }
        }

        /// <summary>
        /// Picks by perferedTarget, which is rolled once in Initialize; any value other than
        /// Weakest or Strongest uses the closest enemy.
        /// </summary>
        private Player NewTarget
        {
            get
            {
                Player foundPlayer = null;
                switch (perferedTarget)
                {
                    case PreferedTarget.Weakest:
                        foundPlayer = WeakestPlayer;
                        break;
                    case PreferedTarget.Strongest:
                        foundPlayer = StrongestPlayer;
                        break;
                    default:
                        foundPlayer = ClosestPlayer;
                        break;
                }

                return foundPlayer;
            }
        }
        
        private PreferedTarget RandomPreferedTarget
        {
            get
            {
                // Next(3) yields 0, 1 or 2 with equal chance, one for each PreferedTarget value.
                return (PreferedTarget)random.Next(3);
            }
        }

        private MovementMood RandomMovmentMood
        {
            get
            {
                // Sum of the weights: for Magic odds (1, 30, 0) it is 31, so GetFar comes up 30
                // times in 31.
                int totalOdds = 0;
                int[] odds = GetOdds;
                for (int i = 0; i < odds.Length; i++)
                {
                    totalOdds += odds[i];
                }

                // A roll at or past a weight moves on to the next bucket. For Melee odds (5, 1,
                // 0), rolls 0 to 4 give GetClose and 5 gives GetFar.
                int random = this.random.Next(totalOdds);
                for (int i = 0; i < odds.Length; i++)
                {
                    if (random >= odds[i])
                    {
                        random -= odds[i];
                    }
                    else
                    {
                        return (MovementMood)i;
                    }
                }

                // Reached when every weight is used up, and always when all odds are zero, because
                // Next(0) returns 0 and then passes every check.
                return MovementMood.GetFar;
            }
        }

        /// <summary>
        /// Draws from the current round's jobs, or from the jobs that follow previousJob. An empty
        /// list keeps previousJob, and a null result becomes a new Job.
        /// </summary>
        public void SetRandomJob(Job previousJob)
        {
            List<Job> jobs = new List<Job>();
            if (previousJob == null)
            {
                jobs = JobManager.GetAllJobsFromRound(ScreenManager.Round);
            }
            else
            {
                jobs = JobManager.GetNextJobs(previousJob);
            }

            Job job;
            if (jobs.Count > 0)
            {
                // Next(jobs.Count + 100) % jobs.Count always gives an index from 0 to Count - 1.
                job = jobs.ElementAt(random.Next(jobs.Count + 100) % jobs.Count);
                // Makes up to ten redraws to avoid a job already held by another player in the
                // four slots with IsPlaying above 0. If all ten checks fail, the eleventh draw is
                // kept without checking.
                for (int i = 0; i < 10; i++)
                {
                    bool allowed = true;
                    for (int p = 0; p < 4; p++)
                    {
                        if (p != (int)PlayerIndex && PlayerManager.IsPlaying[p] > 0)
                        {
                            Player player = PlayerManager.Player((PlayerIndex)p);
                            if (player.Job == job)
                            {
                                allowed = false;
                            }
                        }
                    }

                    if (allowed)
                    {
                        break;
                    }

                    job = jobs.ElementAt(random.Next(jobs.Count + 100) % jobs.Count);
                }
            }
            else
            {
                job = previousJob;
            }

            if (job == null)
            {
                job = new Job();
            }

            Job = job;
        }

        /// <summary>
        /// Picks a random earlier ability as the secondary. When the job's own ability carries
        /// Halftime, it redraws up to ten times, looking for a castable ability with a positive
        /// cast time or a cooldown above 0.05. A castable ability that fails this test is redrawn
        /// twice in that round, and the last draw stands after ten rounds.
        /// </summary>
        public void SetRandomSecondAbility()
        {
            Ability secondAbility = PreviousAbilities.ElementAt(random.Next(PreviousAbilities.Count));

            if (Job.Ability.ContainsStatus(Status.Halftime))
            {
                for (int i = 0; i < 10; i++)
                {
                    if (secondAbility.IsCastable)
                    {
                        if (!(secondAbility.Casttime <= 0 && secondAbility.Cooldown <= .05))
                        {
                            break;
                        }
                        secondAbility = PreviousAbilities.ElementAt(random.Next(PreviousAbilities.Count));
                    }
                    secondAbility = PreviousAbilities.ElementAt(random.Next(PreviousAbilities.Count));
                }
            }


            Ability_Secondary = secondAbility;
        }
        #endregion

        #region Helper Properties
        /// <summary>
        /// Measures to targetLocation, the current movement destination, not to the target player;
        /// in GetFar mood that is the random spot, and the ability range checks use it.
        /// </summary>
        float DistanceToCurrentTarget
        {
            get
            {
                return Vector2.Distance(targetLocation, MiddlePosition);
            }
        }

        /// <summary>
        /// Needs closestPlayer to be set; Update checks it for null before reading this directly.
        /// </summary>
        float DistanceToClosestPlayer
        {
            get
            {
                return Vector2.Distance(closestPlayer.MiddlePosition, MiddlePosition);
            }
        }

        Vector2 VectorToClosestPlayer
        {
            get
            {
                return closestPlayer.MiddlePosition - MiddlePosition;
            }
        }

        Vector2 VectorToTarget
        {
            get
            {
                return currentTarget.MiddlePosition - MiddlePosition;
            }
        }

        /// <summary>
        /// Splits directions along the two diagonals: Right when X exceeds both Y and -Y, and Down
        /// for the rest of that half, so positive Y gives Down. Example: (0.6, 0.8) is Down. On
        /// exact diagonals, (1, 1) gives Down, (1, -1) gives Up, and (-1, -1) and (-1, 1) give
        /// Left.
        /// </summary>
        Direction DirectionToTarget
        {
            get
            {
                Vector2 moveVector = VectorToTarget;
                moveVector.Normalize();

                if (moveVector.X > -moveVector.Y)
                {
                    if (moveVector.X > moveVector.Y)
                    {
                        return Direction.Right;
                    }
                    else
                    {
                        return Direction.Down;
                    }
                }
                else
                {
                    if (moveVector.X > moveVector.Y)
                    {
                        return Direction.Up;
                    }
                    else
                    {
                        return Direction.Left;
                    }
                }
            }
        }
        
        /// <summary>
        /// Uses the same split as DirectionToTarget, applied to the vector toward closestPlayer.
        /// </summary>
        Direction DirectionToClosestPlayer
        {
            get
            {
                Vector2 moveVector = VectorToClosestPlayer;
                moveVector.Normalize();

                if (moveVector.X > -moveVector.Y)
                {
                    if (moveVector.X > moveVector.Y)
                    {
                        return Direction.Right;
                    }
                    else
                    {
                        return Direction.Down;
                    }
                }
                else
                {
                    if (moveVector.X > moveVector.Y)
                    {
                        return Direction.Up;
                    }
                    else
                    {
                        return Direction.Left;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same split without normalizing; scaling by a positive length changes none of
        /// the comparisons, and Z is ignored.
        /// </summary>
        public static Direction DirectionFromMovement(Vector3 moveVector)
        {
            if (moveVector.X > -moveVector.Y)
            {
                if (moveVector.X > moveVector.Y)
                {
                    return Direction.Right;
                }
                else
                {
                    return Direction.Down;
                }
            }
            else
            {
                if (moveVector.X > moveVector.Y)
                {
                    return Direction.Up;
                }
                else
                {
                    return Direction.Left;
                }
            }
        }

        /// <summary>
        /// Returns 0 when there is no target, so Update treats a missing target like a dead one
        /// when hurrying the next target change.
        /// </summary>
        double HealthofTarget
        {
            get
            {
                if (currentTarget != null)
                {
                    return currentTarget.Health;
                }
                return 0;
            }
        }

        /// <summary>
        /// Rolls a reach on each call: Easy 20–69, Medium 40–69, Hard 70–79, Crazy 90–99. Any other
        /// difficulty leaves 0, so no attack happens. Within reach it faces the closest enemy; Easy
        /// always calls TryAttack, while other levels pick TryAttack or TryThrust at even odds.
        /// </summary>
        void MakeAttack()
        {
            int attackDistance = 0;
            switch (Difficulty)
            {
                case Difficulty.Easy:
                    attackDistance = 20 + random.Next(50);
                    break;
                case Difficulty.Medium:
                    attackDistance = 40 + random.Next(30);
                    break;
                case Difficulty.Hard:
                    attackDistance = 70 + random.Next(10);
                    break;
                case Difficulty.Crazy:
                    attackDistance = 90 + random.Next(10);
                    break;
            }
            if (DistanceToClosestPlayer < attackDistance)
            {
                setNextLookingDir(DirectionToClosestPlayer);
                if (Difficulty != Difficulty.Easy)
                {
                    if (RandomBool)
                    {
                        TryAttack();
                    }
                    else
                    {
                        TryThrust();
                    }
                }
                else
                {
                    TryAttack();
                }
                
            }
        }


        bool RandomBool
        {
            get
            {
                return random.NextDouble() >= .5;
            }
        }

        /// <summary>
        /// True only for an Active-trigger ability whose cast and cooldown timers have both run
        /// out, with targetLocation nearer than Range.
        /// </summary>
        bool ShouldUsePrimaryAbility
        {
            get
            {
                bool should = Ability_Primary.Trigger == Trigger.Active;
                if (should && Casttime_timer_primary <= 0 && Cooldown_timer_primary <= 0)
                {
                    should = DistanceToCurrentTarget < Range;
                }
                else
                {
                    should = false;
                }
                return should;
            }
        }

        /// <summary>
        /// Applies the same test as ShouldUsePrimaryAbility to the secondary ability's trigger and
        /// timers.
        /// </summary>
        bool ShouldUseSecondaryAbility
        {
            get
            {
                bool should = Ability_Secondary.Trigger == Trigger.Active;
                if (should && Casttime_timer_secondary <= 0 && Cooldown_timer_secondary <= 0)
                {
                    should = DistanceToCurrentTarget < Range;
                }
                else
                {
                    should = false;
                }
                return should;
            }
        }

        /// <summary>
        /// Added to most timer offsets in Update and to the stuck-check window: larger on easier
        /// levels and negative on Crazy, which cuts the delays.
        /// </summary>
        int Difference
        {
            get
            {
                switch (Difficulty)
                {
                    case Difficulty.Easy:
                        return 300;
                    case Difficulty.Medium:
                        return 150;
                    case Difficulty.Hard:
                        return 0;
                    case Difficulty.Crazy:
                        return -20;
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// Weights per mood, indexed by enum value. StayStill gets 0 in every listed personality,
        /// so RandomMovmentMood only returns GetClose or GetFar; any other personality leaves all
        /// weights at 0.
        /// </summary>
        int[] GetOdds
        {
            get
            {
                int[] odds = new int[(int)MovementMood.Count];
                switch (Personality)
                {
                    case Personality.Magic:
                        odds[(int)MovementMood.GetClose] = 1;
                        odds[(int)MovementMood.GetFar] = 30;
                        odds[(int)MovementMood.StayStill] = 0;
                        break;

                    case Personality.Melee:
                        odds[(int)MovementMood.GetClose] = 5;
                        odds[(int)MovementMood.GetFar] = 1;
                        odds[(int)MovementMood.StayStill] = 0;
                        break;

                    case Personality.Speed:
                        odds[(int)MovementMood.GetClose] = 1;
                        odds[(int)MovementMood.GetFar] = 10;
                        odds[(int)MovementMood.StayStill] = 0;
                        break;
                }
                return odds;
            }
        }

        /// <summary>
        /// Casting reach: Magic 300 + Difference (600 Easy, 450 Medium, 300 Hard, 280 Crazy);
        /// others 150 + Difference (450, 300, 150, 130).
        /// </summary>
        float Range
        {
            get
            {
                switch (Personality)
                {
                    case Personality.Magic:
                        return 300 + Difference;
                    default:
                        return 150 + Difference;
                }
            }
        }
        #endregion

        #region Update
        /// <summary>
        /// Decisions run only while alive and the game is not over; base.Update and the stuck check
        /// at the end run on every call. Steps run in a fixed order, so a value set by one fired
        /// timer, such as closestPlayer, is already seen by later steps in the same call.
        /// </summary>
        public override void Update(int elapsedTime)
        {
            if (NotDead && !PlayerManager.GameOver)
            {
                //Make them run from an attacker
                if (Difficulty == Difficulty.Crazy && closestPlayer != null && closestPlayer.IsHurt)
                {
                    movementTimer.TriggerTimer();
                }


                foreach (Timer timer in timers)
                {
                    timer.Update(elapsedTime);
                }

                if (terrainTimer.HasHitTimer)
                {
                    UpdateTerrain();
                }

                if (targetChangeTimer.HasHitTimer)
                {
                    // Waits scale by 10 here, so on Easy the next target change comes 3000 to
                    // 3990 ms after the timer's own 4000.
                    targetChangeTimer.OffsetTime((random.Next(100) + Difference) * 10);
                    currentTarget = NewTarget;
                }

                if (movementTimer.HasHitTimer)
                {
                    // Uses the same scaling as the target change: Hard waits an extra 0 to 990 and
                    // Crazy -200 to 790.
                    movementTimer.OffsetTime((random.Next(100) + Difference) * 10);
                    movementMood = RandomMovmentMood;
                    if (Difficulty == Difficulty.Crazy && closestPlayer != null && closestPlayer.IsHurt)
                    {
                        movementMood = MovementMood.GetFar;
                    }


                    if (movementMood == MovementMood.GetFar)
                    {
                        // Redraws a spot with X 400–799 and Y 300–499 until the terrain reports no
                        // obstacle there.
                        do
                        {
                            randomLocation = new Vector3(random.Next(400) + 400, random.Next(200) + 300, 0);
                        } while (terrain.IsObstacle(randomLocation));
                    }
                }

                if (directionTimer.HasHitTimer)
                {
                    // This offset is not scaled by 10, unlike the mood and target offsets, so
                    // facing is re-checked far more often.
                    directionTimer.OffsetTime(random.Next(100) + Difference);
                    currentDirection = DirectionToTarget;

                    // An enemy within 120 units overrides the chosen target for facing, so the bot
                    // turns to whoever is nearest.
                    if (closestPlayer != null && DistanceToClosestPlayer <= 120)
                    {
                        currentDirection = DirectionToClosestPlayer;
                    }
                }

                if (getClosestTimer.HasHitTimer)
                {
                    getClosestTimer.OffsetTime(random.Next(100) + Difference);
                    closestPlayer = ClosestPlayer;
                }

                if (attackTimer.HasHitTimer)
                {
                    // Half of Difference plus 0–4: Easy 150–154, Medium 75–79, Hard 0–4, Crazy -10
                    // to -6.
                    attackTimer.OffsetTime(random.Next(5) + Difference / 2);
                    MakeAttack();
                }

                if (primaryCastTimer.HasHitTimer)
                {
                    primaryCastTimer.OffsetTime(random.Next(100) + Difference);
                    //Check if we should cast a spell
                    if (ShouldUsePrimaryAbility)
                    {
                        bool cast = true;
                        // A friendly ability that changes Health is held back while Health is at
                        // least Stamina, so a heal is not cast when Health already reaches
                        // Stamina.
                        if (Ability_Primary.IsCastable && Ability_Primary.Target == Target.Friendly)
                        {
                            foreach (StatChange stat in Ability_Primary.StatChanges)
                            {
                                if (stat.Stat == Stat.Health)
                                {
                                    if (Health >= Stamina)
                                    {
                                        cast = false;
                                    }
                                }
                            }
                        }
                        if (cast)
                        {
                            // After a cast, easier levels add a longer pause: Easy 1000–2999,
                            // Medium 500–999, Hard 100–199, Crazy none.
                            switch (Difficulty)
                            {
                                case Difficulty.Easy:
                                    primaryCastTimer.OffsetTime(random.Next(2000) + 1000);
                                    break;
                                case Difficulty.Medium:
                                    primaryCastTimer.OffsetTime(random.Next(500) + 500);
                                    break;
                                case Difficulty.Hard:
                                    primaryCastTimer.OffsetTime(random.Next(100) + 100);
                                    break;
                            }

                            // The second argument is true for the primary cast and false for the
                            // secondary cast below.
                            Ability_Primary.BeginCasting(PlayerIndex, true);
                        }
                    }
                }

                if (secondaryCastTimer.HasHitTimer)
                {
                    secondaryCastTimer.OffsetTime(random.Next(100) + Difference);
                    //Check if we should cast a spell
                    if (ShouldUseSecondaryAbility)
                    {
                        bool cast = true;
                        // Uses the same Health check as the primary cast.
                        if (Ability_Secondary.IsCastable && Ability_Secondary.Target == Target.Friendly)
                        {
                            foreach (StatChange stat in Ability_Secondary.StatChanges)
                            {
                                if (stat.Stat == Stat.Health)
                                {
                                    if (Health >= Stamina)
                                    {
                                        cast = false;
                                    }
                                }
                            }
                        }
                        if (cast)
                        {

                            switch (Difficulty)
                            {
                                case Difficulty.Easy:
                                    secondaryCastTimer.OffsetTime(random.Next(2000) + 1000);
                                    break;
                                case Difficulty.Medium:
                                    secondaryCastTimer.OffsetTime(random.Next(500) + 500);
                                    break;
                                case Difficulty.Hard:
                                    secondaryCastTimer.OffsetTime(random.Next(100) + 100);
                                    break;
                            }

                            Ability_Secondary.BeginCasting(PlayerIndex, false);
                        }
                    }
                }

                if (pathTimer.HasHitTimer)
                {
                    //Periodically update movementVectors
                    pathTimer.OffsetTime(random.Next(50));

                    // Without a current target, targetLocation keeps its last value.
                    if (currentTarget != null)
                    {
                        switch (movementMood)
                        {
                            case MovementMood.StayStill:
                                targetLocation = MiddlePosition;
                                break;
                            case MovementMood.GetClose:
                                targetLocation = currentTarget.MiddlePosition;
                                break;
                            case MovementMood.GetFar:
                                targetLocation = new Vector2(randomLocation.X, randomLocation.Y);
                                break;
                        }
                    }

                    // Vector2.Zero means no destination has been set yet, so no path is built.
                    // Paths are searched in grid-relative coordinates and then shifted back to
                    // world coordinates.
                    if (targetLocation != Vector2.Zero)
                    {
                        movementVectors = grid.Pathfind(new Vector2(MiddlePosition.X, MiddlePosition.Y) - terrain.terrainOffset, targetLocation - terrain.terrainOffset);
                        for (int i = 0; i < movementVectors.Count; i++)
                        {
                            movementVectors[i] = movementVectors[i] + terrain.terrainOffset;
                        }

                        // Zero or one waypoint means either no route was found or the bot is
                        // already in the destination cell; switching to a random enemy gives the
                        // next path a new goal.
                        if (movementVectors.Count <= 1)
                        {
                            var enemies = PlayerManager.EnemyPlayers(PlayerIndex);
                            currentTarget = enemies[random.Next(enemies.Count)];
                        }
                    }
                }

                // Each call with the closest enemy beyond 15 units offsets the target-change timer
                // by minus the frame time, and by three times that again when the target has no
                // health.
                if (closestPlayer != null && DistanceToClosestPlayer > 15)
                {
                    targetChangeTimer.OffsetTime(-elapsedTime);
                }

                if (HealthofTarget <= 0)
                {
                    targetChangeTimer.OffsetTime(-elapsedTime * 3);
                }

                // No movement happens while casting. Waypoints within 24 units are dropped first;
                // 24 is under the 32-unit cell size, so a reached cell is not chased again.
                if (PlayerState != PlayerState.Casting)
                {
                    if (movementVectors.Count > 0)
                    {
                        while (movementVectors.Count > 0 && Vector2.Distance(MiddlePosition, movementVectors[0]) < 24)
                        {
                            movementVectors.RemoveAt(0);
                        }

                        if (movementVectors.Count > 0)
                        {
                            // Passes the raw offset to the next waypoint as the move, with the
                            // facing from the direction step passed separately, so the bot can
                            // walk one way while facing another.
                            Vector3 trueMovement = new Vector3(movementVectors[0] - MiddlePosition, 0);

                            TryMove(trueMovement, currentDirection);
                        }
                        else
                        {
                            // With no waypoints left, this triggers movementTimer, the step that
                            // re-rolls the mood and the GetFar destination.
                            movementTimer.TriggerTimer();
                        }
                    }
                    else
                    {
                        movementTimer.TriggerTimer();
                    }
                }
            }

            // Runs whether alive or not, so movement from base.Update is measured on every call.
            Vector3 originalPosition = Position;
            base.Update(elapsedTime);
            amountMoved += Vector3.Distance(originalPosition, Position);
            updateTime += elapsedTime;

            // Every 500 + Difference of summed elapsed time (800 on Easy, 480 on Crazy), a bot
            // that moved less than 32 units, one grid cell, has movementTimer triggered, unless it
            // is in StayStill.
            if (updateTime > 500 + Difference)
            {
                updateTime = 0;

                if (amountMoved < 32 && movementMood != MovementMood.StayStill)
                {
                    movementTimer.TriggerTimer();
                }
                amountMoved = 0;
            }
        }
        #endregion
    }
}
