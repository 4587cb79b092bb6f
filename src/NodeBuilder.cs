using Microsoft.Xna.Framework;

namespace brainsss
{
    /// <summary>
    /// A node as GraphBuilder edits it; ifGreen marks the one picked by the first right-click.
    /// </summary>
    public class NodeBuilder
    {
        public Vector2 position;
        public int number;
        public bool ifGreen;
    }
}
