using Microsoft.Xna.Framework.Graphics;

namespace brainsss
{
    /// <summary>
    /// Shoots like a soldier, standing still.
    /// </summary>
    public class Turret : ShootingObject
    {
        public Turret()
        {
            texture = TheGame.instance.Content.Load<Texture2D>("turret");
        }
    }
}
