/*
 * Shows one randomly chosen splash image and immediately asks to switch to the level screen.
 * Initialize starts the loading music, centres the camera at Z 32, picks one of seven images and
 * places it in a private scene, then requests the move. AddToManagers registers that scene.
 * Activity updates the scene each frame unless the screen is paused; while paused it adds frame
 * time to a shared counter instead. Destroy removes the scene and releases any engine pause this
 * screen set.
 */
using System.Collections.Generic;
using FlatRedBall.Instructions;
using FlatRedBall.Utilities;
using Tap.Utilities.Audio;
using Tap.Utilities.Camera;
using Tap.Utilities.Game;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Graphics;
using System;
using System.IO;



namespace Tap.Screens

{

	public class LoadingScreen : Screen
	{
		private const string LoadingScreensFolder = @"Content/Screens/LoadingScreen\";
		bool isPaused = false;
		/// <summary>
		/// Static, so it is shared by every instance, but the constructor sets it back to zero; it
		/// only grows while isPaused is true.
		/// </summary>
		static double mAccumulatedPausedTime = 0.0;
		private List<string> loadingScreens = new List<string>();
		FlatRedBall.Scene loadingScreenScene = new Scene();
        Random random = new Random();
		public LoadingScreen()
			: base("LoadingScreen")
		{
			mAccumulatedPausedTime = 0.0;
		}

		public override void Initialize(bool addToManagers)
		{
			MusicPlayer.PlayLoadingSong();
			SpriteManager.Camera.Position.Z = 32f;
			SpriteManager.Camera.Position.X = 0;
			SpriteManager.Camera.Position.Y = 0;
            // The list starts empty on each new instance, so after these adds it holds exactly
            // seven names.
            loadingScreens.Add("LoadingScreen1.jpg");
            loadingScreens.Add("LoadingScreen2.jpg");
            loadingScreens.Add("LoadingScreen3.jpg");
            loadingScreens.Add("LoadingScreen4.jpg");
            loadingScreens.Add("LoadingScreen5.jpg");
            loadingScreens.Add("LoadingScreen6.jpg");
            loadingScreens.Add("LoadingScreen7.jpg");
            // Next(Count) returns 0 to Count-1, here 0 to 6, so every entry, including the last,
            // can be picked.
            var loadingScreenChosen = random.Next(loadingScreens.Count);
            FlatRedBall.Sprite image = SpriteManager.AddSprite(System.IO.Path.Combine(LoadingScreensFolder, loadingScreens[loadingScreenChosen]));
            image.ScaleX = 24;
            image.ScaleY = 24;
			loadingScreenScene.Sprites.Add(image);
			// The switch is requested during Initialize, before the first Activity call; the
			// splash sprite stays up until Destroy removes the scene.
			MoveToScreen(Global.GameData.LevelScreenToLoad);

		}

		public override void AddToManagers()
		{
			loadingScreenScene.AddToManagers();

            CustomInitialize();
		}

		public override void Activity(bool firstTimeCalled)
		{
			// Gives up the thread for 5 ms on every frame, whether or not the screen is paused.
			System.Threading.Thread.Sleep(5);
			if (!isPaused)
			{
				loadingScreenScene.ManageAll();
			}
			if (isPaused)
			{
				mAccumulatedPausedTime += TimeManager.SecondDifference;
			}

			base.Activity(firstTimeCalled);
            CustomActivity(firstTimeCalled);

		}

		public override void Destroy()
		{
			// The scene is removed first, so the splash sprite leaves the managers before base
			// cleanup runs.
			loadingScreenScene.RemoveFromManagers();
			base.Destroy();
            CustomDestroy();
			// Unpausing here keeps a pause set by this screen from carrying over into the next
			// one.
			if (isPaused)
			{
				UnpauseThisScreen();
			}
		}

		private void PauseThisScreen()
		{
			isPaused = true;
			InstructionManager.PauseEngine();
		}

		private void UnpauseThisScreen()
		{
			InstructionManager.UnpauseEngine();
			isPaused = false;
		}
        /* Code for LoadingScreen CustomInitialize */
        private void CustomInitialize () {  }

        /* End Code for LoadingScreen CustomInitialize */
        /* Code for LoadingScreen CustomActivity */
        public void CustomActivity(bool firstTimeCalled)
        {
        }

        /* End Code for LoadingScreen CustomActivity */
        /* Code for LoadingScreen CustomDestroy */
        public void CustomDestroy () {  }

        /* End Code for LoadingScreen CustomDestroy */
    }
}
