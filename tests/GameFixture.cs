using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using brainsss;
using Microsoft.Xna.Framework;
using Xunit;

namespace brainsss.Tests
{
    /// <summary>
    /// The one game of the test run, started as Program starts it and run for ten frames.
    /// </summary>
    public class GameFixture
    {
        public TheGame game = new TheGame();
        public List<Character> charactersAfterStart;
        public Vector2 soldierPositionAfterStart;

        public GameFixture()
        {
            for (int i = 0; i < 10; i++) game.RunOneFrame();
            charactersAfterStart = game.characters.ToList();
            soldierPositionAfterStart = game.soldiers[0].position;
        }

        /// <summary>
        /// Runs the test from a temporary folder four levels deep, whose Content/Levels is the
        /// brainsssContent/Levels that saves write to, holding copies of the given level files.
        /// </summary>
        public static void InLevelsFolder(Action<string> test, params string[] files)
        {
            string root = Directory.CreateTempSubdirectory("brainsss").FullName;
            string levels = Directory.CreateDirectory(Path.Combine(root, "brainsssContent", "Levels")).FullName;
            string work = Directory.CreateDirectory(Path.Combine(root, "a", "b", "c", "d", "Content")).Parent.FullName;
            Directory.CreateSymbolicLink(Path.Combine(work, "Content", "Levels"), levels);
            foreach (string file in files) File.Copy(Path.Combine(AppContext.BaseDirectory, "Content", "Levels", file), Path.Combine(levels, file));
            string before = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(work);
            try { test(levels); }
            finally { Directory.SetCurrentDirectory(before); Directory.Delete(root, true); }
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }
}
