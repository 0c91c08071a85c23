/*
 * A non-colliding 64-by-64 trigger that toggles the active state of each object it owns, and does
 * so only once.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace DorroRix
{
    public class Button_Light : TriggerableObject
    {
        public List<TriggerableObject> OwnedObjects = new List<TriggerableObject>();

        public Button_Light()
        {
            collidesWithEntities = false;
            collidesWithTiles = false;
            
            width = 64;
            height = 64;
            weight = 0;
        }
        public void Trigger()
        {
            if (!IsActive)
                return;
            foreach (TriggerableObject tri in OwnedObjects)
                tri.IsActive  = !tri.IsActive;
            // Deactivating itself makes the early return fire on every later call, so owned
            // objects are toggled at most once.
            IsActive = false;
        }
    }
}
