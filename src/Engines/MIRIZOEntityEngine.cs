/*
 * Keeps the world's entities in static lists. New entities go into the master list at once, while
 * updating and drawing run over a snapshot of it. Update ticks the snapshot, drops dead entities
 * from the master list and then copies that list into the snapshot. This way entities added during
 * a frame never change the list being iterated. Draw works on a sorted copy of the snapshot.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DorroRix
{
    public class MIRIZOEntityEngine
    {
        #region Utility
        private static MIRIZOEntityEngine instance;
        /// <summary>
        /// Master list: every entity made and not yet removed, including those made since the last
        /// Update.
        /// </summary>
        private static List<Entity> entityList = new List<Entity>();
        private static List<Entity> activeEntities = new List<Entity>();
        private static List<Entity> drawList = new List<Entity>();

        public static MIRIZOEntityEngine GetInstance()
        {
            if (instance == null)
            {
                instance = new MIRIZOEntityEngine();
            }
            return instance;
        }

        private MIRIZOEntityEngine()
        {
        }

        /// <summary>
        /// The living entities as of the frame's start. Entities made during the frame join it at its end.
        /// </summary>
        public static List<Entity> ActiveEntities
        {
            get
            {
                return activeEntities;
            }
        }

        /// <summary>
        /// Empties the master list and the snapshot; drawList needs no clearing because each Draw
        /// rebuilds it.
        /// </summary>
        public static void ClearEntities()
        {
            entityList.Clear();
            activeEntities.Clear();
        }

        /// <summary>
        /// The new entity is not updated or drawn until the end of the next Update copies it into
        /// the snapshot.
        /// </summary>
        public static T MakeGenericEntity<T>(Vector2 center, Vector2 velocity) where T : Entity, new()
        {
            T entity = new T();
            entity.Teleport(center);
            entity.Velocity = velocity;
            entityList.Add(entity);
            return entity;
        }
        #endregion

        public void Update(GameTime gameTime)
        {
            foreach (Entity e in activeEntities)
            {
                e.Update(gameTime.ElapsedGameTime.Milliseconds);
            }

            // the next frame starts with the entities made during this one, less the dead
            entityList.RemoveAll(e => !e.Alive);
            activeEntities.Clear();
            activeEntities.AddRange(entityList);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            drawList.Clear();
            drawList.AddRange(activeEntities);
            // Sorting a copy leaves the snapshot's update order alone. The draw order comes from
            // Entity's own comparison.
            drawList.Sort();

            foreach (Entity e in drawList)
            {
                // The snapshot can hold entities that died after it was taken; those are skipped.
                if (e.Alive)
                {
                    e.Draw(spriteBatch);
                }
            }
        }
    }
}
