/*
 * Hosts the game loop. The constructor requests a 1280x720 back buffer and raises the particle
 * cap. Initialize starts gamer services, initializes FlatRedBall, switches to full screen at the
 * display's resolution and starts the intro screen. Each Update advances gamer services, the
 * engine, screens and sound, then handles the Alt+Enter full-screen toggle, and Draw hands
 * rendering to FlatRedBall.
 */
using System;
using FlatRedBall;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Input = Microsoft.Xna.Framework.Input;
using Tap.Global;
using Tap.Screens;
using Tap.Utilities.Audio;


namespace Tap
{
    // For mor einformation on this class, see the in-depth tutorial:
    // http://www.flatredball.com/frb/docs/index.php?title=Tutorials:In-Depth_Basic_Game_Tutorial:_Part_5

    public class Game : Microsoft.Xna.Framework.Game
    {
        private readonly GraphicsDeviceManager graphics;
        private readonly GameComponentCollection components = new GameComponentCollection();

        public Game()
        {
            graphics = new GraphicsDeviceManager(this);
            // Requested size only; Initialize then switches to full screen at the display's own
            // resolution.
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            SpriteManager.MaxParticleCount = 10000;
            Content.RootDirectory = "Content";
        }

        protected override void Initialize()
        {
            //////////////////////// GAMER SERVICES
            components.Add(new GamerServicesComponent(this));
            // The guard skips setting the window handle and initializing if the dispatcher is
            // already running.
            if (!GamerServicesDispatcher.IsInitialized)
            {
                GamerServicesDispatcher.WindowHandle = Window.Handle;
                GamerServicesDispatcher.Initialize(Services);
            }
            ///////////////////////

            FlatRedBall.Graphics.Renderer.UseRenderTargets = false;

            FlatRedBallServices.InitializeFlatRedBall(this, graphics);
            FlatRedBallServices.GraphicsOptions.SetFullScreen(
                GraphicsDevice.DisplayMode.Width, GraphicsDevice.DisplayMode.Height);

            ScreenManager.Start(typeof(IntroScreen).FullName);
            
            base.Initialize();
        }

        protected override void OnActivated(object sender, EventArgs args)
        {
            // Trial status is read again on every activation, not only once at startup.
            GameData.isTrial = Tap.Global.Guide.IsTrialMode;
            base.OnActivated(sender, args);
        }

        protected override void Update(GameTime gameTime)
        {
            try
            {
                // Wrapped so that unavailable gamer services do not stop the frame.
                GamerServicesDispatcher.Update();
            }
            catch (GamerServicesNotAvailableException)
            {
                // Gamer services may be unavailable; the game goes on without them.
            }

            // Per frame, the engine updates first, then screen logic, then sound.
            FlatRedBallServices.Update(gameTime);
            ScreenManager.Activity();
            SoundPlayer.Update();

            #region Edit Mode Features
            if (FlatRedBall.Input.InputManager.Keyboard.KeyDown(Input.Keys.LeftAlt) &&
                FlatRedBall.Input.InputManager.Keyboard.KeyTyped(Input.Keys.Enter))
            {
                // Leaving full screen restores the 1280x720 window; entering it uses the display's
                // resolution and runs FlatRedBall initialization again.
                if (graphics.IsFullScreen)
                {
                    FlatRedBall.FlatRedBallServices.GraphicsOptions.SetResolution(1280, 720);
                    FlatRedBall.FlatRedBallServices.GraphicsOptions.IsFullScreen = false;
                }
                else
                {
                    FlatRedBallServices.GraphicsOptions.SetFullScreen(graphics.GraphicsDevice.DisplayMode.Width,
                        graphics.GraphicsDevice.DisplayMode.Height);

                    FlatRedBallServices.InitializeFlatRedBall(this, graphics);
                }
            }
            #endregion

            base.Update(gameTime);

        }

        




        protected override void Draw(GameTime gameTime)
        {
            FlatRedBallServices.Draw();
            base.Draw(gameTime);
        }


        

    }
}
