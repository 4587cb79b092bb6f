using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace brainsss
{
    public class Building : GameObject
    {
        public bool isEmpty;
        /// <summary>
        /// Sized from the texture, relative to the building's position.
        /// </summary>
        public Rectangle collisionBox;

        public void SetCollisionBox()
        {
            texture = TheGame.instance.Content.Load<Texture2D>(texturePath);
            collisionBox = new Rectangle(0, 0, texture.Width, texture.Height);
        }
    }
}
