using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace brainsss
{
    /// <summary>
    /// Anything placed in a level: a position and the texture drawn there.
    /// </summary>
    public class GameObject
    {
        public Vector2 position;
        public string texturePath;
        public Texture2D texture;

        public virtual void Draw()
        {
            texture = TheGame.instance.Content.Load<Texture2D>(texturePath);
            TheGame.instance.spriteBatch.Begin();
            TheGame.instance.spriteBatch.Draw(texture, position, Color.White);
            TheGame.instance.spriteBatch.End();
        }
    }
}
