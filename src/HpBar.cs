/*
 * The bar's width follows the owner's hp share, centered on the owner and 8 pixels above its top.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace brainsss
{
    /// <summary>
    /// The owner's hpLeft out of hpMax, drawn above it.
    /// </summary>
    public class HpBar
    {
        private Character owner;
        private Texture2D texture = TheGame.instance.Content.Load<Texture2D>("hpBar");

        public HpBar(Character owner)
        {
            this.owner = owner;
        }

        public void Draw()
        {
            // Negative hp counts as 0. Multiplying before dividing keeps integer precision: 40
            // wide at 3 of 4 hp gives 30. hpMax must be above zero.
            int width = texture.Width * System.Math.Max(owner.hpLeft, 0) / owner.hpMax;
            TheGame.instance.spriteBatch.Begin();
            TheGame.instance.spriteBatch.Draw(texture, new Rectangle((int)owner.GetCenter().X - texture.Width / 2, (int)owner.position.Y - 8, width, texture.Height), Color.White);
            TheGame.instance.spriteBatch.End();
        }
    }
}
