/*
 * Declares the abstract audio contract: queries on bank state, loading and unloading sound banks
 * by RData, SoundBankInfo or RData paired with an enum, master and category volume, music and
 * sound playback, pause and stop at sound, bank, category and global level, and scheduled
 * playback. AbstractAudioManager implements the bank and category members and leaves playback to
 * concrete subclasses. SoundBankInfo pairs a bank's RData with its category name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BelmeZa;

namespace BelmeZa
{
    /// <summary>
    /// The type argument given to MonoSingleton is this abstract class rather than a concrete
    /// subclass.
    /// </summary>
    public abstract class AudioManager : MonoSingleton<AudioManager>, IAudioManager
    {
        //Information

        public abstract bool IsSoundBankLoaded(RData aSoundBank);

        /// <summary>
        /// AbstractAudioManager answers this and the enum overload by testing the RData alone,
        /// ignoring the category.
        /// </summary>
        public abstract bool IsSoundBankLoaded(SoundBankInfo aSoundBankInfo);

        public abstract bool IsSoundBankLoaded<E>(RDataAndEnum<E> aSoundBank);
        
        /// <summary>
        /// True only while a load has started and the bank has not yet been added.
        /// </summary>
        public abstract bool IsSoundBankInLoadingState(RData aSoundBank);

        //Sound Bank Managment

        public abstract Coroutine ChangeSoundBanks(List<RData> aBanksToLoad, Action<List<RData>> aLoadCompleteCallback);

        /// <summary>
        /// AbstractAudioManager unloads every loaded bank before loading the new list, so banks
        /// present in both sets are reloaded.
        /// </summary>
        public abstract Coroutine ChangeSoundBanks<E>(List<RDataAndEnum<E>> aBanksToLoad, Action<List<RDataAndEnum<E>>> aLoadCompleteCallback);

        /// <summary>
        /// The RData-only overloads take each bank's category from SoundBankInfo entries registered
        /// earlier, so an unregistered RData is rejected.
        /// </summary>
        public abstract Coroutine LoadSoundBanks(List<RData> aBanks, Action<List<RData>> aLoadCompleteCallback);
        
        public abstract Coroutine LoadSoundBank(RData aBank, Action<RData> aLoadCompleteCallback);

        public abstract Coroutine LoadSoundBanks(List<SoundBankInfo> aSoundBankInfos, Action<List<SoundBankInfo>> aLoadCompleteCallback);

        public abstract Coroutine LoadSoundBank(SoundBankInfo aSoundBankInfo, Action<SoundBankInfo> aLoadCompleteCallback);

        /// <summary>
        /// The enum overloads use the enum value's name as the category.
        /// </summary>
        public abstract Coroutine LoadSoundBanks<E>(List<RDataAndEnum<E>> aSoundBanks, Action<List<RDataAndEnum<E>>> aLoadCompleteCallback);

        public abstract Coroutine LoadSoundBank<E>(RDataAndEnum<E> aSoundBank, Action<RDataAndEnum<E>> aLoadCompleteCallback);

        public abstract void UnloadSoundBanks(List<RData> aSoundBanks);

        public abstract void UnloadSoundBank(RData aSoundBank);

        public abstract void UnloadSoundBanks<E>(List<RDataAndEnum<E>> aSoundBanks);

        public abstract void UnloadSoundBank<E>(RDataAndEnum<E> aSoundBank);

        /// <summary>
        /// AbstractAudioManager unloads each bank that is currently loaded; banks still in flight
        /// are untouched.
        /// </summary>
        public abstract void UnloadAllSoundBanks();

        //Volume Control

        public abstract void SetMasterVolume(float aVolume);

        public abstract float GetMasterVolume();

        public abstract void SetCategoryVolume(string aCategory, float aVolume);

        /// <summary>
        /// AbstractAudioManager returns 0 for a category it does not know.
        /// </summary>
        public abstract float GetCategoryVolume(string aCategory);

        //Music

        public abstract bool IsMusicPaused
        {
            get;
        }

        public abstract IAudioObject PlayMusic(string aSoundName, float aVolume = 1.0f, float aDelay = 0.0f, float aStartTime = 0.0f);

        public abstract IAudioObject PlayMusic(string aSoundName, Transform aParent, float aVolume = 1.0f, float aDelay = 0.0f, float aStartTime = 0.0f);

        public abstract IAudioObject PlayMusic(string aSoundName, Vector3 aWorldPosition, Transform aParent = null, float aVolume = 1.0f, float aDelay = 0.0f, float aStartTime = 0.0f);

        public abstract bool PauseMusic(float aFadeOut = 0.0f);

        public abstract bool UnPauseMusic(float aFadeIn = 0.0f);

        public abstract bool StopMusic(float aFadeOut = 0.0f);

        //Sounds

        public abstract IAudioObject PlaySound(string aSoundName, float aVolume = 1.0f, float aDelay = 0.0f, float aStartTime = 0.0f);

        public abstract IAudioObject PlaySound(string aSoundName, Transform aParent, float aVolume = 1.0f, float aDelay = 0.0f, float aStartTime = 0.0f);

        public abstract IAudioObject PlaySound(string aSoundName, Vector3 aWorldPosition, Transform aParent = null, float aVolume = 1.0f, float aDelay = 0.0f, float aStartTime = 0.0f);

        public abstract void PauseSound(string aSoundName, float aFadeOut = 0.0f);

        public abstract void UnPauseSound(string aSoundName, float aFadeIn = 0.0f);

        public abstract bool StopSound(string aSoundName);

        public abstract bool StopSound(string aSoundName, float aFadeOut);

        //Categories

        public abstract void PauseCategory(string aCategory, float aFadeOut = 0.0f);

        public abstract void UnPauseCategory(string aCategory, float aFadeIn = 0.0f);

        /// <summary>
        /// AbstractAudioManager forwards this to the fade-out overload with -1.
        /// </summary>
        public abstract void StopCategory(string aCategory);

        public abstract void StopCategory(string aCategory, float aFadeOut);

        //SoundBanks

        public abstract void PauseSoundBank(RData aSoundBank, float aFadeOut = 0.0f);
        
        public abstract void UnPauseSoundBank(RData aSoundBank, float aFadeIn = 0.0f);

        public abstract void StopSoundBank(RData aSoundBank);

        public abstract void StopSoundBank(RData aSoundBank, float aFadeOut);

        //All Sounds

        public abstract void PauseAll(float aFadeOut = 0.0f);

        public abstract void UnPauseAll(float aFadeIn = 0.0f);

        public abstract void StopAll();

        public abstract void StopAll(float aFadeOut);

        //Scheduling

        public abstract IAudioObject PlaySoundScheduled(string aSoundName, double aDspTime, Vector3 aWorldPosition, 
            Transform aParent = null, float aVolume = 1.0F, float aStartTime = 0.0F);
    }

    /// <summary>
    /// Serializable so that Unity can store lists of it, such as m_SoundBankInfos, on a component.
    /// </summary>
    [Serializable]
    public class SoundBankInfo
    {
        /// <summary>
        /// Leaves both fields null.
        /// </summary>
        public SoundBankInfo()
        {
        }

        public SoundBankInfo(RData aData, string aCategory)
        {
            m_RData = aData;
            m_Category = aCategory;
        }

        /// <summary>
        /// Shallow copy: the new info refers to the same RData object.
        /// </summary>
        public SoundBankInfo(SoundBankInfo aInfo)
        {
            m_RData = aInfo.m_RData;
            m_Category = aInfo.m_Category;
        }

        /// <summary>
        /// Compared with == in category lookups and used as the key for loaded banks.
        /// </summary>
        public RData m_RData;
        /// <summary>
        /// Must match an entry of m_Categories for AbstractAudioManager to add the bank.
        /// </summary>
        public string m_Category;
    }
}
