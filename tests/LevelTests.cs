/*
 * Level loading and saving tests against level1.xml and level1paths.xml, on the game shared
 * through the "game" collection fixture. AssertLevel1 lists what loading level1 must produce and
 * is reused by the editor's round-trip test. Other tests cover the fixture's start, per-level
 * parsing rules, graph links and the settings save.
 */
using System.IO;
using System.Linq;
using brainsss;
using Microsoft.Xna.Framework;
using Xunit;

namespace brainsss.Tests
{
    [Collection("game")]
    public class LevelTests
    {
        private TheGame game;
        private GameFixture fixture;

        public LevelTests(GameFixture fixture)
        {
            this.fixture = fixture;
            game = fixture.game;
        }

        /// <summary>
        /// What level1.xml holds, as the game has it after a load.
        /// </summary>
        internal static void AssertLevel1(TheGame game)
        {
            Assert.Equal(150, game.levelTimeLeft);
            Assert.Equal(new[] { 250, 500, 750 }, game.scoresNeeded);
            Assert.Equal(1, game.actualSongNumber);
            Assert.Equal("Backgrounds/background1", game.background.texturePath);
            Assert.Equal(new Vector2(60, 400), game.player.position);
            // OrderBy(x => !x) puts ifX true first, so one horizontal wall then one vertical is
            // expected.
            Assert.Equal(new[] { true, false }, game.buildings.OfType<Wall>().Select(w => w.ifX).OrderBy(x => !x));
            // Sorted by X, the left building is occupied and the right one empty.
            Assert.Equal(new[] { true, false }, game.buildings.OfType<Building>().OrderBy(b => b.position.X).Select(b => b.isEmpty));
            Civil civil = Assert.Single(game.civils);
            Assert.Equal(new[] { new Vector2(650, 380), new Vector2(700, 300) }, civil.toVisitList);
            Assert.Equal(40, civil.movementSpeedMax);
            Assert.Equal(2, game.zombies.Count);
            Assert.Equal(new Vector2(520, 250), game.zombies[0].position);
            Turret turret = Assert.Single(game.turrets);
            Assert.Equal(40, turret.timeToShot);
            Soldier soldier = Assert.Single(game.soldiers);
            Assert.Equal(new Vector2(100, 240), soldier.position);
            Assert.Equal(60, soldier.movementSpeedMax);
            Assert.Equal(25, soldier.timeToShot);
            Assert.Equal(2, soldier.toVisitList.Count);
            // One civil, two zombies and one soldier make four characters; the turret is kept only
            // in turrets.
            Assert.Equal(4, game.characters.Count);
            Assert.Equal(4, game.zombiesAtStart);
        }

        [Fact]
        public void Start_loads_level1_and_runs_frames()
        {
            // The fixture started the game and ran frames, so the soldier has left its starting X
            // of 100.
            Assert.Equal(4, fixture.charactersAfterStart.Count);
            Assert.Contains(fixture.charactersAfterStart, c => c is Soldier);
            Assert.True(fixture.soldierPositionAfterStart.X > 100);
            Assert.Equal(4, game.graph.Count);
        }

        [Fact]
        public void LoadLevel_puts_every_element_kind_into_the_game()
        {
            new Level().LoadLevel("level1.xml");
            AssertLevel1(game);
        }

        [Fact]
        public void LoadLevel_takes_the_shot_interval_only_in_levels_6_13_20_and_drops_a_bad_building()
        {
            GameFixture.InLevelsFolder(levels =>
            {
                // The copy sets the soldier's shot interval to 7 and gives the building at (560,
                // 40) an unreadable X.
                string text = File.ReadAllText(Path.Combine(levels, "level1.xml")).Replace("<shooting speed=\"25\"", "<shooting speed=\"7\"")
                    .Replace("X=\"560\" Y=\"40\"", "X=\"wide\" Y=\"40\"");
                // The same text goes into level 6, a listed level, and level 7, an unlisted one.
                File.WriteAllText(Path.Combine(levels, "level6.xml"), text);
                File.WriteAllText(Path.Combine(levels, "level7.xml"), text);

                new Level().LoadLevel("level6.xml");
                // Level 6 reads 7 and drops the bad building, leaving only the empty one. The
                // zombie count stays 2.
                Assert.Equal(7, game.soldiers[0].timeToShot);
                Building building = Assert.Single(game.buildings.OfType<Building>());
                Assert.True(building.isEmpty);
                Assert.Equal(2, game.zombies.Count);

                new Level().LoadLevel("level7.xml");
                // Level 7 keeps 25 although its file says 7.
                Assert.Equal(25, game.soldiers[0].timeToShot);
            }, "level1.xml");
        }

        [Fact]
        public void LoadLevelGraph_joins_both_nodes_of_each_edge_and_hands_the_list_to_the_game()
        {
            Level level = new Level();
            level.LoadLevelGraph("level1paths.xml");
            Assert.Same(level.nodes, game.graph);
            // Each edge is added on both ends: node 1 links to three nodes, and each of the others
            // has only node 1.
            Assert.Equal(new[] { 1, 3, 1, 1 }, game.graph.Select(n => n.neighbours.Count));
            Assert.Contains(game.graph[0], game.graph[1].neighbours);
            Assert.Contains(game.graph[1], game.graph[0].neighbours);
            Assert.Contains(game.graph[3], game.graph[1].neighbours);
        }

        [Fact]
        public void SaveGame_then_LoadGame_brings_back_progress_and_settings()
        {
            // The test writes under tag "test".
            game.levelsAvailable[1] = game.levelsAvailable[2] = true;
            game.levelsStars[2] = 3;
            game.SoundVolume = 0.5f;
            game.MusicVolume = 0.25f;
            game.ScaleValue = 1.5f;
            game.wasScaleSet = true;
            game.Vibrations = true;
            new Level().SaveGame("test");

            game.levelsAvailable = new bool[21];
            game.levelsStars = new int[21];
            game.SoundVolume = game.MusicVolume = game.ScaleValue = 1;
            game.wasScaleSet = game.Vibrations = false;
            // An unknown tag leaves the values just reset.
            new Level().LoadGame("no such tag");
            Assert.Equal(1, game.SoundVolume);

            new Level().LoadGame("test");
            // Index 0 is unused, so levels 1 and 2 are the second and third entries.
            Assert.Equal(new[] { false, true, true, false }, game.levelsAvailable.Take(4));
            Assert.Equal(3, game.levelsStars[2]);
            Assert.Equal(0.5f, game.SoundVolume);
            Assert.Equal(0.25f, game.MusicVolume);
            Assert.Equal(1.5f, game.ScaleValue);
            Assert.True(game.wasScaleSet);
            Assert.True(game.Vibrations);
            // Scale goes back to 1 so later tests on the shared game see the default.
            game.ScaleValue = 1;
        }
    }
}
