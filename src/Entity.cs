/*
 * Base for every moving object: it holds a box given by a center and an integer size. Each Update
 * clamps velocity and adds gravity scaled by weight. It then moves one axis at a time against the
 * current level's collision grid and, if enabled, resolves overlaps with the player and the active
 * entities. The contact flags for ground, walls and water are cleared at the start of each Update
 * and set only by the collision handlers during that call. Subclasses change behaviour by
 * overriding Initialize, loadContent, the tile and entity collision handlers, and Draw.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace DorroRix
{
    public abstract class Entity:IComparable<Entity>
    {   
        /// <summary>
        /// Compares this Entity with another Entity to check order
        /// </summary>
        /// <param name="obj">the other entity</param>
        /// <returns>-1 if this is greater, 0 if equal, 1 if this is smaller</returns>
        public int CompareTo(Entity obj)
        {
            // The arguments are swapped, so a sort orders entities by descending Center.Y. With
            // this at Y 100 and obj at Y 50 the result is -1, so this comes first. A null obj
            // throws.
            return obj.Center.Y.CompareTo(this.Center.Y);
        }

        protected Color debugColor = new Color(128, 128, 128);
        //location attributes & methods
        #region
        protected Vector2 center = Vector2.Zero;
        public Vector2 Center{
            get { return center; }
            set { center = value; }
        }
        #endregion

        //dimensional attributes & methods
        #region
        protected int width = Game1.TILE_SIZE;
        protected int height = Game1.TILE_SIZE;
        public int Width
        {
            get { return width; }
        }
        public int Height
        {
            get { return height; }
        }
        public float MinX
        {
            // Half the size uses integer division, so an odd size loses a unit: width 5 at center
            // X 10 gives MinX 8 and MaxX 12, a span of 4.
            get { return Center.X - width / 2; }
        }
        public float MaxX
        {
            get { return Center.X + width / 2; }
        }
        public float MinY
        {
            get { return Center.Y - height / 2; }
        }
        public float MaxY
        {
            get { return Center.Y + height / 2; }
        }
        #endregion

        //velocity attributes
        #region
        protected Vector2 velocity = Vector2.Zero;
        public Vector2 Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }
        #endregion

        //special/awesome attributes
        #region
        protected bool collidesWithTiles = true;
        #endregion

        //state variables
        #region
        protected bool alive;
        /// <summary>
        /// Scales gravity in Update. Zero disables gravity and also the vertical speed corrections
        /// in the tile handlers and in onCollision.
        /// </summary>
        protected float weight;
        //onGround only shows when the entity is touching the top of a surface
        protected bool onGround;
        //entities which attempt to stand on slopes should dog off them (ie, player)
        protected bool onSlope;
        //entities which are squished should be destroyed(player only.)
        public bool IsSquished
        {
            get {
                // True only when both side contacts were recorded during the current Update, from
                // tiles or from entity pushes in opposite directions.
                if (onWallLeft && onWallRight)
                {
                    return true;
                }
                return false;
            }
        }

        protected bool onWallRight;
        protected bool onWallLeft;
        public bool OnWall
        {
            get {
                if (onWallLeft || onWallRight)
                {
                    return true;
                }
                return false;
            }
        }
        protected bool inWater;
        protected bool alwaysUpdate;
        protected bool ignoreAllCollisions;
        protected bool collidesWithEntities;
        #endregion

        //creation methods
        #region
        public Entity()
        {
            // Initialize and loadContent are virtual and run here, so a subclass override runs
            // before the subclass constructor body. CrumblyBlock, for example, sets its size only
            // after its Initialize has already run.
            Initialize();
            loadContent();
        }
        public virtual void Initialize()
        {
            velocity = Vector2.Zero;
            alive = true;
        }

        /// <summary>
        /// Moves the entity to the exact position of the vector.
        /// </summary>
        /// <param name="center">the new position of the entity</param>
        public void Teleport(Vector2 center)
        {
            this.center = center;
        }

        /// <summary>
        /// moves the entity by the numbers provided in the vector.
        /// </summary>
        /// <param name="adjustment">the amount for X/Y adjustment.</param>
        public void Move(Vector2 adjustment)
        {
            center += adjustment;
        }
        public void Move(Vector2 adjustment, float overrideTimeSpeed)
        {
            // Scales the adjustment; every handler in this class passes 1.
            center += (adjustment*overrideTimeSpeed);
        }
        #endregion

        ///update methods
        #region

        /// <summary>
        /// runs the first time, directly after Initialize()
        /// </summary>
        protected virtual void loadContent()
        {
        }

        /// <summary>
        /// controls speed/overs behavior for movement and collisions
        /// </summary>
        /// <param name="elapsedTimeMilliseconds"></param>
        public virtual void Update(int elapsedTimeMilliseconds)
        {
            // A dead entity neither moves nor collides. The movement loops also check Alive,
            // because a handler can end life partway through a move.
            if (!Alive){
                return;
            }

            //set speeds
            if (velocity.X > MAX_VELOCITY)
            {
                velocity.X = MAX_VELOCITY;
            }
            else if (velocity.X < -MAX_VELOCITY)
            {
                velocity.X = -MAX_VELOCITY;
            }
            // Each axis is clamped to ±30 before gravity is added, so a weighted entity can leave
            // this call moving faster than 30 by one gravity step.
            if (velocity.Y > MAX_VELOCITY)
            {
                velocity.Y = MAX_VELOCITY;
            }
            else if (velocity.Y < -MAX_VELOCITY)
            {
                velocity.Y = -MAX_VELOCITY;
            }

            //velocity is affected by gravity
            velocity +=Game1.Gravity * weight;

            //prepare flags for new values
            onGround = false;
            // Cleared here and set again only by the collision handlers below, so OnGround, OnWall
            // and InWater report contacts from this call alone. Nothing in this class sets onSlope
            // to true.
            onSlope = false;
            onWallLeft = false;
            onWallRight = false;
            inWater = false;

            //move the entity
            //update horizontal speed then position, do collision checks.
            //then do the same for vertical speed and position.
            moveAndRespondToTiles(elapsedTimeMilliseconds);

            //if the entities are being checked for collisions, do that.
            if (collidesWithEntities){
                // Entity pushes happen after tile movement and are not followed by tile checks, so
                // a push can leave the box overlapping a tile until the next Update.
                collideWithEntities();
            }

        }
        #endregion

        #region
        protected int minI
        {
            get
            {
                // Tile row holding the top edge; dimension 0 of the grid is rows (Y) and dimension
                // 1 is columns (X). With a tile size of 64, MinY 130 gives row 2. Edges outside
                // the grid are clamped, so they read the border rows and columns.
                return (int)MathHelper.Clamp(MinY / Game1.TILE_SIZE, 0, Game1.CurrentLevel.Grid_Collision.GetLength(0)-1);
            }
        }
        protected int maxI
        {
            get
            {
                return (int)MathHelper.Clamp(MaxY / Game1.TILE_SIZE, 0, Game1.CurrentLevel.Grid_Collision.GetLength(0) - 1);
            }
        }
        protected int minJ
        {
            get
            {
                return (int)MathHelper.Clamp(MinX / Game1.TILE_SIZE, 0, Game1.CurrentLevel.Grid_Collision.GetLength(1) - 1);
            }
        }
        protected int maxJ
        {
            get
            {
                return (int)MathHelper.Clamp(MaxX / Game1.TILE_SIZE, 0, Game1.CurrentLevel.Grid_Collision.GetLength(1) - 1);
            }
        }
        #endregion

        #region
        /// <summary>
        /// Shared scratch vectors reused by every call; the checkTile methods also overwrite
        /// tileCheckResult.
        /// </summary>
        Vector2 moveVector = Vector2.Zero;
        Vector2 tileCheckResult = Vector2.Zero;
        //collision/positions methods
        protected virtual void moveAndRespondToTiles(int elapsedTimeMilliseconds)
        {
            // Collisions are found only after each axis has already moved, and only along the
            // leading edge: the column on the side of travel, or the row in the direction of
            // travel.
            moveVector = Vector2.Zero;
            #region
            //sneaky method to allow for faster collision checking. keep first check horizontal
            //one problem: assumes game world is shaped a certain way and that there will never
            //be less than 3 rows of tiles.
            moveVector.X = Velocity.X;
            moveVector.Y = 0;
            Move(moveVector);
            
            if (collidesWithTiles)
            {
                tileCheckResult = Vector2.Zero;
                if (velocity.X < 0)
                {
                    //going left
                    for (int i = minI; i <= maxI; i++)
                    {
                        // Grid values 1 to 10 are candidates, and the handler decides which of
                        // them block. minJ, minI and maxI are properties re-read on each pass, so
                        // after a push the remaining rows are tested against the new position.
                        if (Game1.CurrentLevel.Grid_Collision[i, minJ] >= 1 && Game1.CurrentLevel.Grid_Collision[i, minJ] <= 10)
                        {
                            tileCheckResult = checkTile_LeftSide(i);
                            if (tileCheckResult != Vector2.Zero){
                                onTileCollision_LeftSide(tileCheckResult, Game1.CurrentLevel.Grid_Collision[i, minJ], minJ, i);
                            }
                        }
                        // A handler override may kill the entity; returning here leaves the rest
                        // of the move undone.
                        if (!Alive){
                            return;
                        }
                    }

                }
                if (velocity.X > 0)
                {
                    //going right
                    for (int i = minI; i <= maxI; i++)
                    {
                        // Mirror of the left case, using the right edge column maxJ.
                        if (Game1.CurrentLevel.Grid_Collision[i, maxJ] >= 1 && Game1.CurrentLevel.Grid_Collision[i, maxJ] <= 10)
                        {
                            tileCheckResult = checkTile_RightSide(i);
                            if (tileCheckResult != Vector2.Zero){
                                onTileCollision_RightSide(tileCheckResult, Game1.CurrentLevel.Grid_Collision[i, maxJ], maxJ, i);

                            }
                        }
                        if (!Alive){
                            return;
                        }
                    }
                }
            }
            #endregion//end horizontal scope

            //move vertically
            moveVector.X = 0;
            moveVector.Y = Velocity.Y;
            Move(moveVector);
            #region
            if (collidesWithTiles)
            {
                tileCheckResult = Vector2.Zero;
                if (velocity.Y > 0)
                {
                    //going down
                    for (int i = minJ; i <= maxJ; i++)
                    {
                        // Going down tests the bottom row maxI across every column the box spans.
                        if (Game1.CurrentLevel.Grid_Collision[maxI, i] >= 1 && Game1.CurrentLevel.Grid_Collision[maxI, i] <= 10)
                        {
                            tileCheckResult = checkTile_Floor(i);
                            if (tileCheckResult != Vector2.Zero) {
                                onTileCollision_Floor(tileCheckResult, Game1.CurrentLevel.Grid_Collision[maxI, i], i, maxI);
                            }
                        }
                        if (!Alive){
                            return;
                        }
                    }
                }
                if (velocity.Y < 0)
                {
                    //going up
                    for (int i = minJ; i <= maxJ; i++)
                    {
                        // Going up tests the top row minI across the same columns.
                        if (Game1.CurrentLevel.Grid_Collision[minI, i] >= 1 && Game1.CurrentLevel.Grid_Collision[minI, i] <= 10)
                        {
                            tileCheckResult = checkTile_Ceiling(i);
                            if (tileCheckResult != Vector2.Zero) {
                                onTileCollision_Ceiling(tileCheckResult, Game1.CurrentLevel.Grid_Collision[minI, i], i, minI);
                            }
                        }
                        if (!Alive){
                            return;
                        }
                    }

                }
            }
            #endregion//end vertical scope.
        }
        
        Vector2 checkTile_Ceiling(int currentJ){
            #region
            tileCheckResult = Vector2.Zero;
            tileCheckResult.X = 0;
            // Puts the top edge one unit below the bottom of its tile row. With a tile size of 64,
            // MinY 130 gives 64 - 2 + 1 = 63, moving the edge to 193.
            tileCheckResult.Y = Game1.TILE_SIZE - (MinY % Game1.TILE_SIZE) + 1;
            return tileCheckResult;
            #endregion
        }
        protected virtual void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber, int tileX, int tileY)
        {
            #region
            // Values 2, 3 and 9 pass through with no effect, and 5 marks water without pushing.
            // Any other value from 1 to 10 is solid; the other three handlers follow the same
            // rule.
            if (tileNumber == 2 || tileNumber == 3 || tileNumber == 9)
            {
                return;
            }
            else if (tileNumber == 5){
                inWater = true;
                return;
            }
            Move(adjVector, 1);
            // Only a weighted entity loses its upward speed; a weightless one keeps moving.
            if (Weight != 0)
            {
                velocity.Y = 0;
            }
            #endregion

        }

        Vector2 checkTile_Floor(int currentJ)
        {
            #region
            tileCheckResult = Vector2.Zero;

            tileCheckResult.X = 0;
            // Lifts the bottom edge to a quarter unit above the top of its tile row. MaxY 200 with
            // a tile size of 64 gives -(8 + 0.25), leaving MaxY at 191.75.
            tileCheckResult.Y = -((MaxY % Game1.TILE_SIZE + 0.25f));
            return tileCheckResult;
            #endregion
        }
        protected virtual void onTileCollision_Floor(Vector2 adjVector, int tileNumber, int tileX, int tileY)
        {
            #region
            if (tileNumber == 2 || tileNumber == 3 || tileNumber == 9)
            {
                return;
            }
            else if (tileNumber == 5)
            {
                inWater = true;
                return;
            }
            Move(adjVector, 1);
            onGround = true;
            // Downward speed of a weighted entity is capped at 1 rather than zeroed, and upward
            // speed is left alone.
            if (Weight != 0 && velocity.Y > 1)
            {
                velocity.Y = 1;
            }
            #endregion
        }

        Vector2 checkTile_LeftSide(int currentI)
        {
            #region
            tileCheckResult = Vector2.Zero;
            // Puts the left edge one unit right of its tile column. MinX 130 with a tile size of
            // 64 gives 63, so MinX becomes 193.
            tileCheckResult.X = Game1.TILE_SIZE - (MinX % Game1.TILE_SIZE) + 1;
            tileCheckResult.Y = 0;
            return tileCheckResult;
            #endregion
        }
        protected virtual void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber, int tileX, int tileY)
        {
            #region
            if (tileNumber == 2 || tileNumber == 3 || tileNumber == 9)
            {
                return;
            }
            else if (tileNumber == 5)
            {
                inWater = true;
                return;
            }
            // Side contacts push out and set the wall flag but leave velocity.X unchanged.
            Move(adjVector, 1);
            onWallLeft = true;
            #endregion
        }

        Vector2 checkTile_RightSide(int currentI)
        {
            #region
            tileCheckResult = Vector2.Zero;
            // Puts the right edge one unit left of its tile column. MaxX 200 with a tile size of
            // 64 gives -9, leaving MaxX at 191.
            tileCheckResult.X = -((MaxX % Game1.TILE_SIZE + 1));
            tileCheckResult.Y = 0;
            return tileCheckResult;
            #endregion
        }
        protected virtual void onTileCollision_RightSide(Vector2 adjVector, int tileNumber, int tileX, int tileY)
        {
            if (tileNumber == 2 || tileNumber == 3 || tileNumber == 9)
            {
                return;
            }
            else if (tileNumber == 5)
            {
                inWater = true;
                return;
            }
            Move(adjVector, 1);
            onWallRight=true;
        }
        #endregion

        //entity collision stuff
        #region

        protected virtual bool isRelevant(Entity entity)
        {//is checking if this entity is relevant
            // Applied to active entities only; the player check in collideWithEntities bypasses
            // it.
            if (!entity.Alive || entity.IgnoreAllCollisions || entity == this){
                return false;
            }
            return true;
        }
        List<Entity> entitiesToCheck = new List<Entity>();
        Vector2 helperVector = Vector2.Zero;
        protected virtual void collideWithEntities()
        {
            #region
            //collide with player, always to handle interactions.
            if (this != Game1.Player)
            {
                // The player is tested without isRelevant, so this runs even when the player is
                // dead or ignores collisions.
                helperVector = checkForCollisions(Game1.Player);
                if (helperVector != Vector2.Zero) 
                {
                    onCollision(Game1.Player, helperVector);
                }
            }
            //collide with any active entities
            foreach (Entity e in MIRIZOEntityEngine.ActiveEntities)
            {
                // Each overlap is resolved by moving this entity straight away, so later entities
                // in the loop are tested against the updated position.
                if (isRelevant(e))
                {
                    helperVector = checkForCollisions(e);
                    if(helperVector!=Vector2.Zero){//a collision result was detected.
                        onCollision(e, helperVector);
                    }
                }
            }
            #endregion
        }
        protected Vector2 checkForCollisions(Entity other)
        {
            helperVector = Vector2.Zero;
            // The comparisons are strict, so boxes that only share an edge do not overlap and
            // yield the zero vector.
            if (MinX < other.MaxX//one section does not start after the other ends
                && MaxX > other.MinX//one section does not end before the other starts
                && MinY < other.MaxY
                && MaxY > other.MinY)
            {
                float temp;
                float bestDistance = 0;
                // X candidate: the signed distance that slides this box out on the side of its own
                // center. Equal centers push it right.
                if (Center.X < other.Center.X)
                {
                    temp = other.MinX - MaxX;
                }
                else
                {
                    temp = other.MaxX - MinX;
                }
                bestDistance = temp;
                helperVector.X = 1;
                helperVector.Y = 0;
                if (Center.Y < other.Center.Y)
                {
                    temp = other.MinY - MaxY;
                }
                else
                {
                    temp = other.MaxY - MinY;
                }
                // Y is chosen unless the X distance is at least 4 smaller. X -6 and Y -9 gives 9 <
                // 10, so the result is (0, -9); X -3 and Y -9 keeps (-3, 0).
                if (Math.Abs(temp) < Math.Abs(bestDistance) + 4)//+4 makes it favor an X axis adjustment.    
                {
                    bestDistance = temp;
                    helperVector.X = 0;
                    helperVector.Y = 1;
                }
                helperVector*=bestDistance;
                return helperVector;
            }
            return helperVector;
        }
        protected virtual void onCollision(Entity other, Vector2 adjVector)
        {
            // Moving down while pushed up counts as landing. onGround is set even for a weightless
            // entity, but only a weighted one loses its vertical speed and rides the other's
            // horizontal velocity.
            if (Velocity.Y>0 && adjVector.Y <0)
            {
                //this has landed on the ground, never moved up into the thing.
                if(Weight>0){
                    velocity.Y = 0;
                    //carry along on top of anything but the player or a corpse; the player also rides corpses
                    if ((!(other is Player) && !(other is Player_Corpse)) || (this is Player && other is Player_Corpse)){
                        if (other.Velocity.X != 0){
                            Move(new Vector2(other.Velocity.X, 0));
                        }
                    }
                }
                onGround = true;
            }
            if (Velocity.Y < 0 && adjVector.Y > 0)
            {
                velocity.Y = 0;
            }
            // Horizontal speed is zeroed only when the push opposes it.
            if ((Velocity.X < 0 && adjVector.X > 0) || (Velocity.X > 0 && adjVector.X < 0))
            {
                velocity.X = 0;
            }

            //squishes detection
            if (adjVector.X > 0)
            {//entity is on left side of this.
                onWallLeft = true;
            }
            if (adjVector.X < 0)
            {//entity is on right side of this.
                onWallRight = true;
            }
            
            // Flags are set before the push, so two opposing pushes in one Update leave both wall
            // flags set and IsSquished true.
            Move(adjVector, 1);
        }
        #endregion

        //graphics methods
        #region
        public virtual void Draw(SpriteBatch spriteBatch)
        {
            #region
            // Draws only in debug mode: a half-transparent box over the bounds, tinted with
            // debugColor. Subclasses such as CrumblyBlock replace this entirely.
            if (!Game1.DebugMode)
            {
                return;
            }
            spriteBatch.Draw(Game1.TextureEmpty, new Rectangle((int)MinX, (int)MinY, (int)width, (int)height), new Color((int)debugColor.R, (int)debugColor.G, (int)debugColor.B, 128));
            #endregion
        }
        #endregion
         
        //Some attributes (fixed values)
        #region

        private const int MAX_VELOCITY = 30;
        private const int Y_VELOCITY_ON_FLAT_TILES = 1;
        private const int Y_VELOCITY_ON_SLOPED_TILES = 20;

        #endregion

        #region

        public bool Alive{
            get { return alive; }
        }
        public float Weight
        {
            get { return weight; }
        }
        public bool OnGround
        {
            get { return onGround; }
        }
        public bool OnSlope
        {
            get { return onSlope; }
        }
        public bool InWater
        {
            get { return inWater; }
        }
        public bool AlwaysUpdate
        {
            get { return alwaysUpdate; }
        }
        public bool IgnoreAllCollisions
        {
            get { return ignoreAllCollisions; }
        }
        public bool CollidesWithTiles
        {
            get { return collidesWithTiles; }
        }
        public bool CollidesWithEntities
        {
            get { return collidesWithEntities; }
        }
        #endregion
    }
}
