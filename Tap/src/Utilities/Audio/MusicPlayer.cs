/*
 * Plays background music through the XNA MediaPlayer from songs loaded once in the static
 * constructor. The playingIntro flag splits two modes: true while a repeating theme or victory
 * song plays, false while a one-shot level song plays. When a level song stops, the
 * MediaStateChanged handler picks another random level song, so level music keeps cycling without
 * a caller. PlayIntro and PlayWin only take effect from level mode, and PlayLevel only from the
 * other mode.
 */
using System;
using System.Collections.Generic;
using FlatRedBall;
using FlatRedBall.Input;
using Microsoft.Xna.Framework.Media;

namespace Tap.Utilities.Audio
{
    static class MusicPlayer
    {
        private static readonly Song themeSong;
        private static readonly Song victorySong;
        private static readonly Song loadingSong;
        /// <summary>
        /// Filled with ten songs in the static constructor; the capacity of one just grows.
        /// </summary>
        private static readonly List<Song> levelSongs = new List<Song>(1);

        private static readonly Random random = new Random();
        private static bool playingIntro;

        static MusicPlayer()
        {
            themeSong = FlatRedBallServices.Load<Song>("Content/Audio/Music/flzintro");
            loadingSong = FlatRedBallServices.Load<Song>("Content/Audio/Music/loading");
            victorySong = FlatRedBallServices.Load<Song>("Content/Audio/Music/level11");

            levelSongs.Add(FlatRedBallServices.Load<Song>("Content/Audio/Music/level1"));
            levelSongs.Add(FlatRedBallServices.Load<Song>("Content/Audio/Music/level2"));
            levelSongs.Add(FlatRedBallServices.Load<Song>("Content/Audio/Music/level3"));
            levelSongs.Add(FlatRedBallServices.Load<Song>("Content/Audio/Music/level4"));
            levelSongs.Add(FlatRedBallServices.Load<Song>("Content/Audio/Music/level5"));
            levelSongs.Add(FlatRedBallServices.Load<Song>("Content/Audio/Music/level6"));
            levelSongs.Add(FlatRedBallServices.Load<Song>("Content/Audio/Music/level7"));
            levelSongs.Add(FlatRedBallServices.Load<Song>("Content/Audio/Music/level8"));
            levelSongs.Add(FlatRedBallServices.Load<Song>("Content/Audio/Music/level9"));
            levelSongs.Add(FlatRedBallServices.Load<Song>("Content/Audio/Music/level10"));

            MediaPlayer.Volume = 0.5f;
            MediaPlayer.MediaStateChanged += MediaPlayerMediaStateChanged;
        }

        /// <summary>
        /// Any state other than Playing, paused as well as stopped, starts a new level song, but
        /// only while level mode is active.
        /// </summary>
        private static void MediaPlayerMediaStateChanged(object sender, EventArgs e)
        {
            if (!playingIntro && MediaPlayer.State != MediaState.Playing)
            {
                PlayNewLevel();
            }
        }

        public static void PlayIntro()
        {
            if (!playingIntro)
            {
                MediaPlayer.Play(themeSong);
                MediaPlayer.IsRepeating = true;
                playingIntro = true;
            }
        }

        public static void PlayNewLevel()
        {
            // Raising the flag first lets PlayLevel pass its guard even when a level song is
            // already playing, forcing a fresh pick.
            playingIntro = true;
            PlayLevel();
        }
        public static void PlayLoadingSong()
        {
            // Leaves playingIntro and IsRepeating unchanged.
            MediaPlayer.Play(loadingSong);
        }

        public static void PlayLevel()
        {
            if (playingIntro)
            {
                // Not repeating, so the song ends and the state-change handler moves on to the
                // next one.
                MediaPlayer.IsRepeating = false;
                MediaPlayer.Play(GetLevelSong());
                playingIntro = false;
            }
        }

        public static void PlayWin()
        {
            if (!playingIntro)
            {
                MediaPlayer.Play(victorySong);
                MediaPlayer.IsRepeating = true;
                playingIntro = true;
            }
        }

        public static void ToggleMute()
        {
            // Any volume other than zero, not only 0.5, mutes.
            MediaPlayer.Volume = MediaPlayer.Volume == 0 ? 0.5f : 0;
        }

        private static Song GetLevelSong()
        {
            // Picks an index from zero to Count minus one, so with ten songs any of the ten can
            // repeat back to back.
            return levelSongs[random.Next(levelSongs.Count)];
        }
    }
}
