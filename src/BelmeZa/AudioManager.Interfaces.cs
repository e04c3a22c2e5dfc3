using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BelmeZa
{
    #region INTERFACE
    /**
     * Client adaptable audio manager interface.
     * 
     * NOTE: There is no limit set for how many audio objects can be created.
     * Making it possible to play the same sound multiple times.
     */
    public interface IAudioManager
    {
        #region SOUND BANKS

        /** Returns TRUE if aSoundBank is already loaded otherwise returns FALSE */
        bool IsSoundBankLoaded(RData aSoundBank);

        /** Returns TRUE if aSoundBank is already loaded otherwise returns FALSE */
        bool IsSoundBankLoaded<E>(RDataAndEnum<E> aSoundBank);

        /** Returns TRUE if aSoundBank is loading otherwise returns FALSE */
        bool IsSoundBankInLoadingState(RData aSoundBank);

        /**
         * Unload all previously loaded SoundBanks not included in aBanksToLoad and
         * Load the SoundBanks in the aBanksToLoad if they are not already loaded 
         * 
         * When all selected SoundBanks are loaded aLoadCompleteCallback callback is called.
         * 
         * TIPS: Use this method to switch between different levels SoundBanks.
         */
        Coroutine ChangeSoundBanks<E>(List<RDataAndEnum<E>> aBanksToLoad, Action<List<RDataAndEnum<E>>> aLoadCompleteCallback);

        /**
         * Load the SoundBanks in the aBanksToLoad if they are not already loaded.
         * 
         * When all selected SoundBanks are loaded aLoadCompleteCallback callback is called.
         */
        Coroutine LoadSoundBanks<E>(List<RDataAndEnum<E>> aSoundBanks, Action<List<RDataAndEnum<E>>> aLoadCompleteCallback);

        /**
         * Loads the SoundBank.
         * 
         * When the SoundBank is loaded aLoadCompleteCallback callback is called.
         */
        Coroutine LoadSoundBank<E>(RDataAndEnum<E> aSoundBank, Action<RDataAndEnum<E>> aLoadCompleteCallback);

        /**
         * Unloads the SoundBanks
         */
        void UnloadSoundBanks(List<RData> aSoundBanks);

        /**
         * Unloads the SoundBank
         */
        void UnloadSoundBank(RData aSoundBank);

        /**
         * Unloads the SoundBanks
         */
        void UnloadSoundBanks<E>(List<RDataAndEnum<E>> aSoundBanks);

        /**
         * Unloads the SoundBank
         */
        void UnloadSoundBank<E>(RDataAndEnum<E> aSoundBank);

        /**
         * Unloads all SoundBanks
         */
        void UnloadAllSoundBanks();
        #endregion

        #region VOLUME

        /** Sets the unity mixer Master Volume */
        void SetMasterVolume(float aVolume);

        /** Returns the unity mixer Master Volume */
        float GetMasterVolume();

        /** Sets the unity mixer aCategory Volume */
        void SetCategoryVolume(string aCategory, float aVolume);

        /** Returns the unity mixer aCategory Volume */
        float GetCategoryVolume(string aCategory);
        #endregion

        #region MUSIC
        /**
         * Returns is the music paused or not
         * 
         * NOTE: If music is not paused, can be stopped.
         */
        bool IsMusicPaused { get; }


        /**
         * Plays Music if not playing. Has no 3d location from start.
         * 
         * NOTE: Only one Music allowed.
         * NOTE: If Music is playing already, will just return the current playing Music.
         */
        IAudioObject PlayMusic(string aSoundName, float aVolume = 1.0f, float aDelay = 0f, float aStartTime = 0f);

        /**
         * Plays Music under the aParent if not playing. Has no 3d location from start.
         * 
         * NOTE: Only one Music allowed.
         * NOTE: If Music is playing already, will just return the current playing Music.
         */
        IAudioObject PlayMusic(string aSoundName, Transform aParent, float aVolume = 1.0f, float aDelay = 0f, float aStartTime = 0f);

        /**
         * Plays Music under the aParent if not playing. Has 3d location at aWorldPosition.
         * 
         * NOTE: Only one Music allowed.
         * NOTE: If Music is playing already, will just return the current playing Music.
         */
        IAudioObject PlayMusic(string aSoundName, Vector3 aWorldPosition, Transform aParent = null, float aVolume = 1.0f, float aDelay = 0f, float aStartTime = 0f);

        /**
         * Pause Music with optional fadeout effect, returns false if not paused
         */
        bool PauseMusic(float aFadeOut = 0f);

        /**
         * Un pause Music with optional fadein effect, returns false if not paused
         */
        bool UnPauseMusic(float aFadeIn = 0f);

        /**
         * Stop Music with optional fadeout effect, returns false if not stopped/found
         */
        bool StopMusic(float aFadeOut = 0f);
        #endregion

        #region SOUNDS
        /**
         * Plays Sound and returns the new created Audio object
         */
        IAudioObject PlaySound(string aSoundName, float aVolume = 1.0f, float aDelay = 0f, float aStartTime = 0f);

        /**
         * Plays Sound and returns the new created Audio object
         * 
         * aParent = Parent transform the aWorldPosition uses. Can be null.
         */
        IAudioObject PlaySound(string aSoundName, Transform aParent, float aVolume = 1.0f, float aDelay = 0f, float aStartTime = 0f);

        /**
         * Plays Sound and returns the new created Audio object
         * 
         * aParent = Parent transform the aWorldPosition uses. Can be null.
         */
        IAudioObject PlaySound(string aSoundName, Vector3 aWorldPosition, Transform aParent = null, float aVolume = 1.0f, float aDelay = 0f, float aStartTime = 0f);

        /**
         * Pause Sounds by the aSoundName with optional fadeout effect
         */
        void PauseSound(string aSoundName, float aFadeOut = 0f);

        /**
         * Unpause Sounds by the aSoundName with optional fadein effect
         */
        void UnPauseSound(string aSoundName, float aFadeIn = 0f);

        /**
         * Stop playing single Sound by the aSoundName
         */
        bool StopSound(string aSoundName);

        /**
         * Fadeout and Stop playing single Sound by the aSoundName
         */
        bool StopSound(string aSoundName, float aFadeOut);
        #endregion

        #region CATEGORIES
        /**
         * Pause playing all Sounds found in the Category with optional fadeout effect
         */
        void PauseCategory(string aCategory, float aFadeOut = 0f);

        /**
         * Unpause playing all Sounds found in the Category with optional fadein effect
         */
        void UnPauseCategory(string aCategory, float aFadeIn = 0f);

        /**
         * Stop playing all Sounds found in the Category
         */
        void StopCategory(string aCategory);

        /**
         * Fadeout and Stop playing all Sounds found in the Category
         */
        void StopCategory(string aCategory, float aFadeOut);
        #endregion

        #region SOUND BANKS
        /**
         * Pause playing all Sounds found in the SoundBank with optional fadeout effect
         */
        void PauseSoundBank(RData aSoundBank, float aFadeOut = 0f);

        /**
         * Unpause playing all Sounds found in the SoundBank with optional fadein effect
         */
        void UnPauseSoundBank(RData aSoundBank, float aFadeIn = 0f);

        /**
         * Stop playing all Sounds found in the SoundBank
         */
        void StopSoundBank(RData aSoundBank);

        /**
         * Fadeout and Stop playing all Sounds found in the SoundBank
         */
        void StopSoundBank(RData aSoundBank, float aFadeOut);
        #endregion

        #region ALL SFX
        /**
         * Pause playing all Sound and Music with optional fadeout effect
         */
        void PauseAll(float aFadeOut = 0f);

        /**
         * Unpause playing all Sounds and Music with optional fadein effect
         */
        void UnPauseAll(float aFadeIn = 0f);

        /**
         * Stop all playing Sounds and Music
         */
        void StopAll();

        /**
         * Fadeout and Stop from playing all Sounds and Music
         */
        void StopAll(float aFadeOut);
        #endregion

        #region DSP TIME

        /**
         * Plays Sound at aDspTime and returns the new created Audio object.
         * AudioObject needs Loop AudioClip.
         * 
         * aParent = Parent transform the aWorldPosition uses. Can be null.
         * 
         * NOTE: Uses AudioSource.PlayScheduled with aDspTime for looped AudioClip
         */
        IAudioObject PlaySoundScheduled(string aSoundName, double aDspTime, Vector3 aWorldPosition, Transform aParent = null, float aVolume = 1.0f, float aStartTime = 0f);
        #endregion
    }

    /**
     * Client adaptable audio object interface.
     * 
     * NOTE: This can be disposed.
     */
    public interface IAudioObject : IDisposable
    {
        #region GETTERS
        /** Sound name of the IAudioObject*/
        string SoundName { get; }

        /** Sets the callback when the audiosource has stopped playing and is not paused */
        void SetPlayingCompleteCallback(Action<IAudioObject> aCallback);
        #endregion

        #region PAUSE
        /** Pauses playing the IAudioObject */
        void Pause();
        /** Pauses playing the IAudioObject with optional fadeout effect */
        void Pause(float aFadeOut);

        /** UnPauses playing the IAudioObject */
        void UnPause();
        /** UnPauses playing the IAudioObject with optional fadein effect */
        void UnPause(float aFadeIn);

        /** Returns TRUE if paused, FALSE if playing.
         *  NOTE: Still returns TRUE if fading out even the IAudioObject still playing.
         *        This is because volume ramp is calculated from the time timer.
         */
        bool IsPaused(bool aIncludeFadeOut = true);
        #endregion

        #region PLAYING
        /**
         * Returns TRUE if the IAudioObject still playing, FALSE if stopped and not paused.
         * Audio sources that stopped from Play - Destroy after - callback.
         */
        bool IsPlaying();
        #endregion

        #region VOLUME
        /** Sets the IAudioObject volume */
        float Volume { get; set; }

        /** Fades in volume with aDurations */
        void FadeIn(float aDuration);

        /** Fades out volume with aDurations */
        void FadeOut(float aDuration);
        #endregion

        #region STOP / DESTORY AFTER
        /** Set IAudioObject will stop after fadeout - automatically */
        bool StopAfterFadeOut { get; set; }
        #endregion

        #region DSP TIME
        /// <summary>
        /// Stops this IAudioObject at aDspTime, on the same audio clock as the aDspTime given to
        /// PlaySoundScheduled, so a scheduled start and end can line up exactly. A looped AudioClip
        /// keeps playing until it is stopped, so this is the way to end a sound started by
        /// PlaySoundScheduled on an exact audio time rather than on the next frame. aDspTime is in
        /// seconds as a double, like AudioSettings.dspTime; a float loses precision as the clock
        /// grows over a long session. Example: to play 2.5 seconds of a loop, start it at dspTime +
        /// 0.1 and call StopScheduled with dspTime + 2.6.
        /// </summary>
        void StopScheduled(double aDspTime);
        #endregion
    }
    #endregion
}
