// Stand-in for the FlatRedBall engine, written from this game's calls: set-up, the frame (time,
// keyboard, motion of all that the managers hold), the screen's clear colour and the content store.
// The game's FlatRedBall content is not in the project: what a content manager does not hold is
// made as a blank placeholder and kept there.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using FlatRedBall.Graphics;
using FlatRedBall.Graphics.Animation;
using FlatRedBall.Graphics.Particle;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using FlatRedBall.Math.Geometry;

namespace FlatRedBall
{
    public static class FlatRedBallServices
    {
        public const string GlobalContentManager = "Global";

        private static readonly Dictionary<string, Dictionary<string, object>> contentManagers =
            new Dictionary<string, Dictionary<string, object>>();

        public static Microsoft.Xna.Framework.Game Game { get; private set; }
        public static GraphicsOptions GraphicsOptions { get; private set; }

        public static void InitializeFlatRedBall(Microsoft.Xna.Framework.Game game, GraphicsDeviceManager graphics)
        {
            Game = game;
            GraphicsOptions = new GraphicsOptions(graphics);
            if (SpriteManager.Camera == null)
                SpriteManager.Camera = new Camera(GlobalContentManager);
        }

        public static void Update(GameTime gameTime)
        {
            TimeManager.Update(gameTime);
            InputManager.Keyboard.Update();
            if (InstructionManager.IsEnginePaused)
                return;

            // Only motion and attachment are run each frame here, while FlatRedBall's Update also
            // advances sprite animations and carries out queued instructions.
            float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            List<PositionedObject> moving = new List<PositionedObject>(SpriteManager.PositionedObjects);
            moving.AddRange(SpriteManager.Sprites);
            moving.AddRange(TextManager.Texts);
            moving.AddRange(ShapeManager.Shapes);
            moving.Add(SpriteManager.Camera);
            foreach (PositionedObject positionedObject in moving)
                positionedObject.TimedActivity(seconds);
            foreach (PositionedObject positionedObject in moving)
                if (positionedObject.Parent != null)
                    positionedObject.UpdateDependencies();
        }

        /// <summary>Clears the screen to the camera's background colour; the renderer is not rebuilt.</summary>
        public static void Draw()
        {
            Game.GraphicsDevice.Clear(SpriteManager.Camera.BackgroundColor);
        }

        public static T Load<T>(string path)
        {
            return Load<T>(path, GlobalContentManager);
        }

        public static T Load<T>(string path, string contentManagerName)
        {
            Dictionary<string, object> store = Store(contentManagerName);
            if (store.TryGetValue(path, out object held) && held is T)
                return (T)held;
            T placeholder = (T)MakePlaceholder(typeof(T), path);
            store[path] = placeholder;
            return placeholder;
        }

        public static bool IsLoaded<T>(string path, string contentManagerName)
        {
            return Store(contentManagerName).TryGetValue(path, out object held) && held is T;
        }

        public static void AddNonDisposable(string path, object content, string contentManagerName)
        {
            Store(contentManagerName)[path] = content;
        }

        public static T GetNonDisposable<T>(string path, string contentManagerName)
        {
            return (T)Store(contentManagerName)[path];
        }

        private static Dictionary<string, object> Store(string contentManagerName)
        {
            if (!contentManagers.TryGetValue(contentManagerName, out Dictionary<string, object> store))
                contentManagers[contentManagerName] = store = new Dictionary<string, object>();
            return store;
        }

        private static object MakePlaceholder(Type type, string path)
        {
            if (type == typeof(Scene))
                return Scene.MakePlaceholder();
            if (type == typeof(ShapeCollection))
                return ShapeCollection.MakePlaceholder();
            if (type == typeof(EmitterList))
                return EmitterList.MakePlaceholder();
            if (type == typeof(AnimationChainList))
                return AnimationChainList.MakePlaceholder();
            // A texture comes back as a blank 1×1 texture, or as null before a graphics device
            // exists, where FlatRedBall would read the image file.
            if (type == typeof(Texture2D))
                return Game == null || Game.GraphicsDevice == null ? null : new Texture2D(Game.GraphicsDevice, 1, 1);
            if (type == typeof(Song))
                return Song.FromUri(Path.GetFileName(path), new Uri(Path.GetFullPath(path + ".ogg")));
            // Content of any other type cannot be loaded here and throws, although FlatRedBall's
            // Load reads many more content types from file.
            throw new NotSupportedException("No placeholder for " + type.Name + " " + path);
        }
    }

    public class GraphicsOptions
    {
        private readonly GraphicsDeviceManager graphics;

        internal GraphicsOptions(GraphicsDeviceManager graphics)
        {
            this.graphics = graphics;
        }

        public bool IsFullScreen
        {
            get { return graphics.IsFullScreen; }
            set
            {
                graphics.IsFullScreen = value;
                graphics.ApplyChanges();
            }
        }

        public void SetResolution(int width, int height)
        {
            graphics.PreferredBackBufferWidth = width;
            graphics.PreferredBackBufferHeight = height;
            graphics.ApplyChanges();
        }

        public void SetFullScreen(int width, int height)
        {
            graphics.PreferredBackBufferWidth = width;
            graphics.PreferredBackBufferHeight = height;
            graphics.IsFullScreen = true;
            graphics.ApplyChanges();
        }
    }

    public static class TimeManager
    {
        /// <summary>Seconds since the game started.</summary>
        public static double CurrentTime { get; private set; }
        public static double SecondDifference { get; private set; }
        public static GameTime LastUpdateGameTime { get; private set; } = new GameTime();

        public static double SecondsSince(double time)
        {
            return CurrentTime - time;
        }

        internal static void Update(GameTime gameTime)
        {
            LastUpdateGameTime = gameTime;
            CurrentTime = gameTime.TotalGameTime.TotalSeconds;
            SecondDifference = gameTime.ElapsedGameTime.TotalSeconds;
        }
    }
}

namespace FlatRedBall.Instructions
{
    public static class InstructionManager
    {
        public static bool IsEnginePaused { get; private set; }

        public static void PauseEngine()
        {
            IsEnginePaused = true;
        }

        public static void UnpauseEngine()
        {
            IsEnginePaused = false;
        }
    }
}

namespace FlatRedBall.Input
{
    using Microsoft.Xna.Framework.Input;

    public static class InputManager
    {
        public static Keyboard Keyboard { get; } = new Keyboard();
    }

    /// <summary>MonoGame's keyboard, read once a frame.</summary>
    public class Keyboard
    {
        private KeyboardState current;
        private KeyboardState last;

        internal void Update()
        {
            last = current;
            current = Microsoft.Xna.Framework.Input.Keyboard.GetState();
        }

        public bool KeyDown(Keys key)
        {
            return current.IsKeyDown(key);
        }

        /// <summary>The key went down this frame.</summary>
        public bool KeyTyped(Keys key)
        {
            return current.IsKeyDown(key) && !last.IsKeyDown(key);
        }
    }
}
