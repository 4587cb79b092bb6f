/*
 * Other classes reach the single game through the static instance for content, the sprite batch
 * and the object lists. LoadContent first loads the saved settings, then sizes the window from
 * ScaleValue, then loads the current level and its path graph. Update either runs the graph editor
 * or updates turrets and characters. Draw layers background, buildings, turrets, characters and
 * editor marks into the target. Settings and progress are saved again on exit.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace brainsss
{
    /// <summary>
    /// The game: one level, its characters and the player's settings and progress. The 800x480
    /// game is drawn into a render target and shown scaled by ScaleValue.
    /// </summary>
    public class TheGame : Game
    {
        /// <summary>
        /// Set by the constructor; a second TheGame would replace it for every caller.
        /// </summary>
        public static TheGame instance;
        public GraphicsDeviceManager graphics;
        public SpriteBatch spriteBatch;
        public RenderTarget2D renderTarget;
        public KeyboardState keyboardState;
        public GraphBuilder graphBuilder;

        public List<Node> graph = new List<Node>();
        public int actualLevel = 1;
        public bool isGraphEditor;
        public float levelTimeLeft;
        public int[] scoresNeeded = new int[3];
        public int actualSongNumber;
        public GameObject background = new GameObject();
        public GameObject player = new GameObject();
        public List<GameObject> buildings = new List<GameObject>();
        public List<Civil> civils = new List<Civil>();
        public List<Zombie> zombies = new List<Zombie>();
        public List<Soldier> soldiers = new List<Soldier>();
        public List<Turret> turrets = new List<Turret>();
        public List<Character> characters = new List<Character>();
        public int zombiesAtStart;
        public int levelScore;

        // Levels 1 to 20; index 0 is unused.
        public bool[] levelsAvailable = new bool[21];
        public int[] levelsStars = new int[21];
        public float SoundVolume = 1;
        public float MusicVolume = 1;
        public float ScaleValue = 1;
        public bool wasScaleSet;
        public bool Vibrations;

        public TheGame()
        {
            instance = this;
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            IsMouseVisible = true;
        }

        public bool IsPC()
        {
            return true;
        }

        /// <summary>
        /// Maps window coordinates to game coordinates: at ScaleValue 1.5, (300, 150) becomes (200,
        /// 100).
        /// </summary>
        public Vector2 PositionFixer(Vector2 position)
        {
            return position / ScaleValue;
        }

        /// <summary>
        /// Empties the object lists and the level counters. Background, player, graph and timer are
        /// kept. Tests call it to start from an empty level.
        /// </summary>
        public void ClearGame()
        {
            buildings.Clear();
            civils.Clear();
            zombies.Clear();
            soldiers.Clear();
            turrets.Clear();
            characters.Clear();
            zombiesAtStart = 0;
            levelScore = 0;
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            renderTarget = new RenderTarget2D(GraphicsDevice, 800, 480);
            // Settings load before the back buffer is sized because ScaleValue comes from the
            // save; at 1.5 the window becomes 1200x720.
            new Level().LoadGame("");
            graphics.PreferredBackBufferWidth = (int)(800 * ScaleValue);
            graphics.PreferredBackBufferHeight = (int)(480 * ScaleValue);
            graphics.ApplyChanges();

            Level level = new Level();
            level.LoadLevel("level" + actualLevel + ".xml");
            level.LoadLevelGraph("level" + actualLevel + "paths.xml");
            // The builder exists only in editor mode, and Update and Draw use it only then.
            if (isGraphEditor) graphBuilder = new GraphBuilder();
        }

        protected override void Update(GameTime gameTime)
        {
            keyboardState = Keyboard.GetState();
            if (keyboardState.IsKeyDown(Keys.Escape)) Exit();
            float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (isGraphEditor)
            {
                graphBuilder.Update(seconds);
                // The key is checked every frame, so the level file is written on each frame F11
                // stays down.
                if (keyboardState.IsKeyDown(Keys.F11) && IsPC()) new Level().SaveLevel("level" + actualLevel + ".xml");
            }
            else
            {
                // Both loops iterate over copies because updates remove objects from these lists,
                // such as a dead zombie or a fallen soldier replaced by a zombie.
                foreach (Turret turret in turrets.ToArray()) turret.Update(seconds);
                foreach (Character character in characters.ToArray()) character.Update(seconds);
            }
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.SetRenderTarget(renderTarget);
            GraphicsDevice.Clear(Color.Black);
            background.Draw();
            foreach (GameObject building in buildings) building.Draw();
            foreach (Turret turret in turrets) turret.Draw();
            foreach (Character character in characters) character.Draw();
            if (isGraphEditor) graphBuilder.Draw();
            // Switching back to the back buffer before drawing the target is needed; a target
            // cannot be drawn into itself.
            GraphicsDevice.SetRenderTarget(null);
            spriteBatch.Begin();
            spriteBatch.Draw(renderTarget, Vector2.Zero, null, Color.White, 0f, Vector2.Zero, ScaleValue, SpriteEffects.None, 0f);
            spriteBatch.End();
            base.Draw(gameTime);
        }

        protected override void OnExiting(object sender, ExitingEventArgs args)
        {
            // Writes under the same empty tag that LoadContent reads.
            new Level().SaveGame("");
            base.OnExiting(sender, args);
        }
    }
}
