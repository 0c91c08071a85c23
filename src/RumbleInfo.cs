/*
 * Plain data holder: a rumble timer, its degrade rate and a two-axis rumble amount.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DorroRix
{
    public struct RumbleInfo
    {
        public float RumbleTimer;
        public float RumbleDegrade;
        public Vector2 RumbleAmount;
    }
}
