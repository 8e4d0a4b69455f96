/*
 * Plays player sound effects and menu sounds through one XACT audio engine, whose settings file
 * and four banks the static constructor loads once. Update must be called regularly so the engine
 * processes cues. Until a wave bank reports it is prepared, play calls on its banks do nothing and
 * GetCue returns null.
 */
namespace Tap.Utilities.Audio {
    using System.Collections.Generic;
    using Microsoft.Xna.Framework.Audio;

    public static class SoundPlayer {
        private static readonly AudioEngine audioEngine;
        private static readonly SoundBank soundEffectsSoundBank;
        private static readonly WaveBank soundEffectsWaveBank;
        private static readonly SoundBank menuSoundBank;
        private static readonly WaveBank menuWaveBank;
        private static readonly List<Cue> soundCache;

        static SoundPlayer() {
            audioEngine = new AudioEngine("Content\\Audio\\Player.xgs");
            soundEffectsSoundBank = new SoundBank(audioEngine, "Content\\Audio\\Player.xsb");
            soundEffectsWaveBank = new WaveBank(audioEngine, "Content\\Audio\\Player.xwb");
            menuSoundBank = new SoundBank(audioEngine, "Content\\Audio\\Menu.xsb");
            menuWaveBank = new WaveBank(audioEngine, "Content\\Audio\\Menu.xwb");
            // Sets the volume of every cue in the Default category to 2, once at startup.
            audioEngine.GetCategory("Default").SetVolume(2);
            soundCache = new List<Cue>();
            audioEngine.Update();
        }

        public static void Update() {
            audioEngine.Update();
        }

        public static void PlayCue(string cueName) {
            if (soundEffectsWaveBank.IsPrepared) {
                soundEffectsSoundBank.PlayCue(cueName);
            }
        }

        public static Cue GetCue(string cueName) {
            // Callers must handle null, which is returned while the effects wave bank is not
            // prepared.
            return soundEffectsWaveBank.IsPrepared ? soundEffectsSoundBank.GetCue(cueName) : null;
        }

        public static void PlayMenuSound(string cueName) {
            if (menuWaveBank.IsPrepared) {
                menuSoundBank.PlayCue(cueName);
            }
        }
    }
}
