/*
 * A wall stretches its texture to length along one axis and keeps the texture's own size across
 * it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace brainsss
{
    /// <summary>
    /// A wall drawn along X when ifX, else along Y, for length.
    /// </summary>
    public class Wall : GameObject
    {
        public bool ifX;
        public float length;

        public Wall(bool ifX, float x, float y, float length)
        {
            this.ifX = ifX;
            this.length = length;
            position = new Vector2(x, y);
            texturePath = "wall";
        }

        public override void Draw()
        {
            // Loads on every draw from texturePath; the content manager returns its cached copy
            // after the first load.
            texture = TheGame.instance.Content.Load<Texture2D>(texturePath);
            // With ifX at (10, 20), length 200 and a 16x16 texture, this gives 10,20,200,16;
            // otherwise 10,20,16,200.
            Rectangle rectangle = ifX ? new Rectangle((int)position.X, (int)position.Y, (int)length, texture.Height) : new Rectangle((int)position.X, (int)position.Y, texture.Width, (int)length);
            TheGame.instance.spriteBatch.Begin();
            TheGame.instance.spriteBatch.Draw(texture, rectangle, Color.White);
            TheGame.instance.spriteBatch.End();
        }
    }
}
