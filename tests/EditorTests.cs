/*
 * Round-trip tests for the editors, each run through GameFixture.InLevelsFolder with the named
 * file. The graph from level1paths.xml, passed through GraphBuilder and saved, must load back with
 * the same node positions and links. A level saved right after loading level1.xml must load back
 * to the same game state.
 */
using System.Linq;
using brainsss;
using Xunit;

namespace brainsss.Tests
{
    [Collection("game")]
    public class EditorTests
    {
        private TheGame game;

        public EditorTests(GameFixture fixture)
        {
            game = fixture.game;
        }

        [Fact]
        public void GraphBuilder_takes_in_the_graph_and_saves_what_LoadLevelGraph_reads_back()
        {
            GameFixture.InLevelsFolder(levels =>
            {
                Level loaded = new Level();
                loaded.LoadLevelGraph("level1paths.xml");
                GraphBuilder builder = new GraphBuilder();
                // One update lets the builder take in the graph that LoadLevelGraph just gave the
                // game.
                builder.Update(1 / 60f);
                builder.SaveToXML("level1");

                Level saved = new Level();
                saved.LoadLevelGraph("level1paths.xml");
                Assert.Equal(loaded.nodes.Select(n => n.position), saved.nodes.Select(n => n.position));
                for (int i = 0; i < loaded.nodes.Count; i++)
                {
                    // Saved neighbours pass through Distinct, so an edge written from both ends
                    // still matches one link.
                    Assert.Equal(loaded.nodes[i].neighbours.Select(n => n.number).OrderBy(n => n), saved.nodes[i].neighbours.Select(n => n.number).Distinct().OrderBy(n => n));
                }
            }, "level1paths.xml");
        }

        [Fact]
        public void SaveLevel_then_LoadLevel_brings_back_every_element_kind()
        {
            GameFixture.InLevelsFolder(levels =>
            {
                new Level().LoadLevel("level1.xml");
                new Level().SaveLevel("level2.xml");
                new Level().LoadLevel("level2.xml");
                LevelTests.AssertLevel1(game);
            }, "level1.xml");
        }
    }
}
