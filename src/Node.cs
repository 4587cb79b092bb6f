/*
 * Graph vertex filled by LoadLevelGraph, holding a position, a file number and two-way neighbour
 * links.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace brainsss
{
    public class Node
    {
        public Vector2 position;
        public float number;
        public float distance = 3000;
        public List<Node> neighbours = new List<Node>();
        public int color;
        public Node parent;
    }
}
