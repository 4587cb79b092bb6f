/*
 * A civilian whose texture comes from the Civil content folder by number, with a list of points to
 * visit.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace brainsss
{
    public class Civil : Character
    {
        public int textureNumber;
        public List<Vector2> toVisitList;

        public Civil(int number)
        {
            textureNumber = number;
            texture = TheGame.instance.Content.Load<Texture2D>("Civil/Civil" + number);
        }
    }
}
