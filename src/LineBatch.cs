/*
 * Lines are drawn by stretching one white pixel along X to the segment's length and rotating it to
 * the segment's angle.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace brainsss
{
    public static class LineBatch
    {
        private static Texture2D blank;

        /// <summary>
        /// Draws a one pixel wide line inside a Begin/End that the caller opened.
        /// </summary>
        public static void DrawLine(SpriteBatch spriteBatch, Color color, Vector2 from, Vector2 to, float layerDepth)
        {
            // The pixel is made on the first call from the batch's device and reused on every
            // later call.
            if (blank == null)
            {
                blank = new Texture2D(spriteBatch.GraphicsDevice, 1, 1);
                blank.SetData(new[] { Color.White });
            }
            float angle = (float)Math.Atan2(to.Y - from.Y, to.X - from.X);
            spriteBatch.Draw(blank, from, null, color, angle, Vector2.Zero, new Vector2(Vector2.Distance(from, to), 1), SpriteEffects.None, layerDepth);
        }
    }
}
