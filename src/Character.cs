/*
 * A character is a game object with speed, hit points, facing and motion flags. Move shifts its
 * position and sets isMoving and isIdle. Update marks it dead once hp is spent. Draw renders its
 * sprite and then its optional hp bar.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace brainsss
{
    public class Character : GameObject
    {
        public float movementSpeed;
        public float movementSpeedMax;
        public int hpLeft;
        public int hpMax;
        public HpBar hpBar;
        public bool isDead;
        public bool isTurnedRight;
        public bool isIdle;
        public bool isMoving;

        /// <summary>
        /// The direction is already scaled by the frame's seconds.
        /// </summary>
        public void Move(Vector2 direction)
        {
            // With direction (1/60, 0) and movementSpeed 60, the position moves one pixel right.
            position += direction * movementSpeed;
            isMoving = direction != Vector2.Zero;
            isIdle = !isMoving;
        }

        public virtual void Update(float time)
        {
            if (hpLeft <= 0) isDead = true;
        }

        public Vector2 GetCenter()
        {
            // Draw uses scale 1, so half the texture size marks the drawn sprite's middle.
            return position + new Vector2(texture.Width, texture.Height) / 2;
        }

        public override void Draw()
        {
            TheGame.instance.spriteBatch.Begin();
            TheGame.instance.spriteBatch.Draw(texture, position, null, Color.White, 0f, Vector2.Zero, 1f, isTurnedRight ? SpriteEffects.FlipHorizontally : SpriteEffects.None, 0f);
            TheGame.instance.spriteBatch.End();
            if (hpBar != null) hpBar.Draw();
        }
    }
}
