/*
 * Provides a level graph editor. Update copies the game's current graph into editor nodes and
 * edges once, then turns mouse clicks into new nodes and edges and writes all editor state to an
 * XML file after each change. Draw shows the nodes as crosses and the edges as red lines, but only
 * in graph editor mode. Every node gets a number from nextNodeNumber, and edges refer to nodes by
 * those numbers. A countdown of Update calls keeps a held button from acting more than once.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using System.Xml.Linq;
using System.IO;
using System.Globalization;


namespace brainsss
{
    /// <summary>
    /// Class creating graph for new levels.
    /// </summary>
    public class GraphBuilder
    {
        /// <summary>
        /// Editor nodes, kept in the order their numbers are handed out, which Draw depends on when
        /// it looks nodes up by number.
        /// </summary>
        private List<NodeBuilder> NodeBuilders = new List<NodeBuilder>();
        /// <summary>
        /// Each edge is a Vector2 whose X and Y are the numbers of its two end nodes, not screen
        /// positions.
        /// </summary>
        private List<Vector2> edges = new List<Vector2> ();
        private MouseState mouseState;
        /// <summary>
        /// Loaded in the field initializer, so TheGame.instance and its Content must exist before a
        /// GraphBuilder is constructed.
        /// </summary>
        private Texture2D texture = TheGame.instance.Content.Load<Texture2D>("cross");
        /// <summary>
        /// Counts down once per Update; after a click it is set to 40, so about 40 updates pass
        /// before wasClicked clears and another click is taken.
        /// </summary>
        private int timeLeft = 10;
        private int nextNodeNumber = 1;
        private bool wasClicked = false;
        /// <summary>
        /// Set once a first edge endpoint has been chosen with the right button; the next accepted
        /// right click on a node completes the edge.
        /// </summary>
        private bool wasPressed = false;
        /// <summary>
        /// Guards the one-time import of the game's graph in Update.
        /// </summary>
        private bool wereAddedFromXML = false;
        private bool ifAbleToAddEdge = false;
        /// <summary>
        /// The first endpoint of the edge being built; it stays highlighted green until the edge is
        /// completed.
        /// </summary>
        private NodeBuilder NodeBuilderToRemember = new NodeBuilder();
        private Vector2 mousePosition;
        /// <summary>
        ///If there is a node(by its position) on click position - remove.
        /// </summary>
        private void RemoveNode()
        {
            // The click is snapped with PositionFixer and compared for exact equality, so a node
            // is matched only when its stored position equals the snapped click.
            mousePosition = TheGame.instance.PositionFixer(new Vector2(mouseState.X, mouseState.Y));
            for (int i = 0; i < TheGame.instance.graph.Count; i++)
            {
                if (TheGame.instance.graph[i].position == mousePosition)
                {
                    TheGame.instance.graph.Remove(TheGame.instance.graph[i]);
                    for (int j = 0; j < TheGame.instance.graph.Count; j++)
                    {
                        foreach (Node n in TheGame.instance.graph[j].neighbours)
                        {
                            if (n.number == TheGame.instance.graph[i].number)
                            {
                                TheGame.instance.graph[j].neighbours.Remove(n);
                            }
                        }
                    }
                    for (int j = i; j < TheGame.instance.graph.Count; j++)
                    {
                        foreach (Node n in TheGame.instance.graph[j].neighbours)
                        {
                            n.number--;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Update graph.
        /// </summary>
        public void Update(float gameTime)
        {
            // Saves on F12 (PC only) to a name built from the level number, for example level 3
            // gives "level3paths.xml".
            if (TheGame.instance.keyboardState.IsKeyDown(Keys.F12) && TheGame.instance.IsPC()) SaveToXML("level" + TheGame.instance.actualLevel.ToString());
            if (timeLeft > 0) timeLeft--;
            if (timeLeft <= 0) wasClicked = false;
            // Runs once: each graph node becomes an editor node with a fresh number, and each
            // neighbour link becomes an edge pair.
            if (!wereAddedFromXML)
            {
                foreach (Node node in TheGame.instance.graph)
                {
                    NodeBuilder newNode = new NodeBuilder();
                    newNode.position = node.position;
                    newNode.number = nextNodeNumber++;
                    NodeBuilders.Add(newNode);
                    foreach (Node n in node.neighbours)
                    {
                        ifAbleToAddEdge = true;
                        for (int i = 0; i < edges.Count; i++)
                        {
                            // Only a pair in the same order counts as a duplicate: (5,2) is
                            // skipped if (5,2) is stored, but (2,5) is a different Vector2 and is
                            // not matched here.
                            if (new Vector2(n.number, node.number) == edges[i])
                            {
                                ifAbleToAddEdge = false;
                                break;
                            }
                        }
                        if (ifAbleToAddEdge) edges.Add(new Vector2(n.number, node.number));
                    }
                    // Set inside the loop, so with an empty graph the flag stays false and the
                    // (empty) import is retried on each update.
                    wereAddedFromXML = true;
                }
            }
            mouseState = Mouse.GetState();
            // Clicks are handled only when the cursor is strictly inside the viewport; a
            // coordinate of 0 is excluded.
            if ((mouseState.X > 0 && mouseState.Y > 0) && (mouseState.X < TheGame.instance.GraphicsDevice.Viewport.Width && mouseState.Y < TheGame.instance.GraphicsDevice.Viewport.Height))
            {
                // A left click adds a node at the snapped cursor position and saves at once.
                if (mouseState.LeftButton == ButtonState.Pressed && !wasClicked)
                {
                    NodeBuilder newNode = new NodeBuilder();
                    newNode.position.X = mouseState.X;
                    newNode.position.Y = mouseState.Y;
                    newNode.position = TheGame.instance.PositionFixer(newNode.position);
                    newNode.number = nextNodeNumber++;
                    NodeBuilders.Add(newNode);
                    SaveToXML("level" + TheGame.instance.actualLevel.ToString());
                    wasClicked = true;
                    timeLeft = 40;
                }
                // The first right click selects a node whose position lies within 15 pixels on
                // each axis of the cursor; if several do, the last one in the list is remembered.
                if (mouseState.RightButton == ButtonState.Pressed && !wasPressed && !wasClicked)
                {
                    foreach (NodeBuilder node in NodeBuilders)
                    {
                        if (mouseState.X < node.position.X + 15 && mouseState.X > node.position.X - 15 && mouseState.Y < node.position.Y + 15 && mouseState.Y > node.position.Y - 15)
                        {
                            node.ifGreen = true;
                            NodeBuilderToRemember = node;
                            wasPressed = true;
                            wasClicked = true;
                            timeLeft = 40;
                        }
                    }
                }
                // Because the selecting branch sets wasClicked, this branch cannot run in the same
                // update, so the second right click is only taken after the countdown ends.
                if (mouseState.RightButton == ButtonState.Pressed && wasPressed && !wasClicked)
                {
                    foreach (NodeBuilder node in NodeBuilders)
                    {
                        if (mouseState.X < node.position.X + 15 && mouseState.X > node.position.X - 15 && mouseState.Y < node.position.Y + 15 && mouseState.Y > node.position.Y - 15)
                        {
                            wasPressed = false;
                            NodeBuilderToRemember.ifGreen = false;
                            wasClicked = true;
                            // The clicked node can be the remembered one itself, which gives an
                            // edge such as (4,4).
                            edges.Add(new Vector2(NodeBuilderToRemember.number,node.number));
                            SaveToXML("level" + TheGame.instance.actualLevel.ToString());
                            timeLeft = 40;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Save graph edges and nodes in xml file.
        /// </summary>
        public void SaveToXML(string levelName)
        {
            // FileMode.Create replaces any existing file for this level; the path is relative to
            // the working directory.
            Stream streamWrite = new FileStream("../../../../brainsssContent/Levels/" + levelName + "paths.xml", FileMode.Create, FileAccess.Write, FileShare.None);
            XDocument doc = new XDocument(
                    new XElement("graph"));
            doc.Declaration = new XDeclaration("1.0", "", "");
            foreach (NodeBuilder newNode in NodeBuilders)
            {
                XElement p = new XElement("node");
                // Invariant culture keeps a dot as the decimal separator whatever the system
                // locale is.
                p.SetAttributeValue("nr", newNode.number.ToString(CultureInfo.InvariantCulture));
                p.SetAttributeValue("X", newNode.position.X.ToString(CultureInfo.InvariantCulture));
                p.SetAttributeValue("Y", newNode.position.Y.ToString(CultureInfo.InvariantCulture));
                doc.Root.Add(p);
            }
            foreach (Vector2 v in edges)
            {
                XElement p = new XElement("edge");
                p.SetAttributeValue("A", v.X);
                p.SetAttributeValue("B", v.Y);
                doc.Root.Add(p);
            }
            doc.Save(streamWrite);
            streamWrite.Close();
        }
        /// <summary>
        /// Draw graph.
        /// </summary>
        public void Draw()
        {
            // Nothing is drawn unless the game is in graph editor mode.
            if (TheGame.instance.isGraphEditor)
            {
                TheGame.instance.spriteBatch.Begin();
                foreach (NodeBuilder newNode in NodeBuilders)
                {
                    if (newNode.ifGreen == false)
                    {
                        // The cross is drawn at twice its size, with its top left corner 9 pixels
                        // up and left of the node position.
                        TheGame.instance.spriteBatch.Draw(texture, newNode.position - new Vector2(9, 9), null, Color.White, 0.0f, Vector2.Zero, 2f, SpriteEffects.None, 0);
                    }
                    else
                    {
                        // Green marks the node chosen as the first edge endpoint.
                        TheGame.instance.spriteBatch.Draw(texture, newNode.position - new Vector2(9, 9), null, Color.Green, 0.0f, Vector2.Zero, 2f, SpriteEffects.None, 0);
                    }
                }
                foreach (Vector2 edge in edges)
                {
                    // Edges store 1-based node numbers, so a number is turned into a list index by
                    // subtracting 1. For example, edge (3,5) draws from NodeBuilders[2] to
                    // NodeBuilders[4]. This only holds while numbers come from nextNodeNumber, which
                    // starts at 1, in the same order nodes are added to NodeBuilders.
                    LineBatch.DrawLine(TheGame.instance.spriteBatch, Color.Red, NodeBuilders[(int)edge.X - 1].position, NodeBuilders[(int)edge.Y - 1].position,0f);
                }
                TheGame.instance.spriteBatch.End();
            }
        }
    }
}
