/*
 * Drives the abstract audio manager through a subclass whose banks only record the volume they are
 * given. This lets the tests watch bank loading, category assignment, unloading and category
 * volumes without any playback. Each test resets EngineLoop, builds a manager whose category list
 * is filled while its GameObject is inactive, and registers bank prefabs in Resources along with
 * matching RData entries. Loading happens over frames: a request is made, EngineLoop steps until
 * the callback fires, and then the loaded state, the bank's parent and its volume are checked.
 */
using System;
using System.Collections.Generic;
using BelmeZa;
using BelmeZa.CommonInterface.RData;
using UnityEngine;
using Xunit;

/// <summary>The audio manager (007): sound banks loaded from RData into categories, unloaded, and category volumes.</summary>
public class AudioManagerTests
{
    /// <summary>
    /// The names of this enum, in declaration order, become the manager's category list, and
    /// RDataAndEnum carries one of these values with each bank request.
    /// </summary>
    public enum ESoundCategory { Music, Sfx, Voice }

    /// <summary>What a loaded bank instance carries here: the volume its category gave it.</summary>
    public class TestSoundBank : MonoBehaviour
    {
        /// <summary>
        /// No category volume in these tests is negative, so a value of -1 shows that
        /// SetSoundBankVolume never reached this bank.
        /// </summary>
        public float m_Volume = -1f;
    }

    /// <summary>Test-only backend: the game's concrete manager is not part of the build; playback is not under test.</summary>
    public class TestAudioManager : AbstractAudioManager<TestSoundBank>
    {
        /// <summary>
        /// These two overrides are the manager's hooks: one finds the bank component on the
        /// instantiated prefab, and the other applies a category volume to it. Bank exposes the
        /// protected GetSoundBank lookup to the assertions.
        /// </summary>
        protected override TestSoundBank GetSoundBankComponent(GameObject aGameObject) { return aGameObject.GetComponent<TestSoundBank>(); }
        protected override void SetSoundBankVolume(TestSoundBank aSoundBank, float volume) { aSoundBank.m_Volume = volume; }
        public TestSoundBank Bank(RData aData) { return GetSoundBank(aData); }

        /// <summary>
        /// Every playback member throws NotSupportedException, so any test path that reached
        /// playback would fail instead of quietly passing.
        /// </summary>
        public override void SetMasterVolume(float aVolume) { throw new NotSupportedException(); }
        public override float GetMasterVolume() { throw new NotSupportedException(); }
        public override bool IsMusicPaused { get { throw new NotSupportedException(); } }
        public override IAudioObject PlayMusic(string aSoundName, float aVolume = 1, float aDelay = 0, float aStartTime = 0) { throw new NotSupportedException(); }
        public override IAudioObject PlayMusic(string aSoundName, Transform aParent, float aVolume = 1, float aDelay = 0, float aStartTime = 0) { throw new NotSupportedException(); }
        public override IAudioObject PlayMusic(string aSoundName, Vector3 aWorldPosition, Transform aParent = null, float aVolume = 1, float aDelay = 0, float aStartTime = 0) { throw new NotSupportedException(); }
        public override bool PauseMusic(float aFadeOut = 0) { throw new NotSupportedException(); }
        public override bool UnPauseMusic(float aFadeIn = 0) { throw new NotSupportedException(); }
        public override bool StopMusic(float aFadeOut = 0) { throw new NotSupportedException(); }
        public override IAudioObject PlaySound(string aSoundName, float aVolume = 1, float aDelay = 0, float aStartTime = 0) { throw new NotSupportedException(); }
        public override IAudioObject PlaySound(string aSoundName, Transform aParent, float aVolume = 1, float aDelay = 0, float aStartTime = 0) { throw new NotSupportedException(); }
        public override IAudioObject PlaySound(string aSoundName, Vector3 aWorldPosition, Transform aParent = null, float aVolume = 1, float aDelay = 0, float aStartTime = 0) { throw new NotSupportedException(); }
        public override void PauseSound(string aSoundName, float aFadeOut = 0) { throw new NotSupportedException(); }
        public override void UnPauseSound(string aSoundName, float aFadeIn = 0) { throw new NotSupportedException(); }
        public override bool StopSound(string aSoundName) { throw new NotSupportedException(); }
        public override bool StopSound(string aSoundName, float aFadeOut) { throw new NotSupportedException(); }
        public override void PauseSoundBank(RData aSoundBank, float aFadeOut = 0) { throw new NotSupportedException(); }
        public override void UnPauseSoundBank(RData aSoundBank, float aFadeIn = 0) { throw new NotSupportedException(); }
        public override void StopSoundBank(RData aSoundBank) { throw new NotSupportedException(); }
        public override void StopSoundBank(RData aSoundBank, float aFadeOut) { throw new NotSupportedException(); }
        public override void PauseAll(float aFadeOut = 0) { throw new NotSupportedException(); }
        public override void UnPauseAll(float aFadeIn = 0) { throw new NotSupportedException(); }
        public override void StopAll() { throw new NotSupportedException(); }
        public override void StopAll(float aFadeOut) { throw new NotSupportedException(); }
        public override IAudioObject PlaySoundScheduled(string aSoundName, double aDspTime, Vector3 aWorldPosition, Transform aParent = null, float aVolume = 1, float aStartTime = 0) { throw new NotSupportedException(); }
    }

    /// <summary>A bank prefab in Resources under Sound/, with its RData entry.</summary>
    private static RData MakeBank(string aName)
    {
        // The prefab is registered in Resources under Sound/ plus the name, which matches the
        // folder and name given to the RDataValue below.
        using (EngineLoop.AssetScope())
        {
            GameObject prefab = new GameObject(aName);
            prefab.AddComponent<TestSoundBank>();
            Resources.Register("Sound/" + aName, prefab);
        }
        // The guid is built from the bank name, so each bank a test makes gets its own
        // RDataDictionary entry. That entry describes a GameObject loaded from Resources.
        string guid = "audio-test-" + aName;
        RDataDictionary.AddValue(guid, new RDataValue("Sound", aName, typeof(GameObject).AssemblyQualifiedName, RDataValueType.Resources));
        return new RData(guid);
    }

    /// <summary>The manager with the categories of ESoundCategory, as they are set before it wakes.</summary>
    private static TestAudioManager MakeManager()
    {
        // Unity runs Awake only when the object turns active, so the component is added while the
        // object is inactive and the category names are in place before the manager wakes.
        GameObject go = new GameObject("Audio");
        go.SetActive(false);
        TestAudioManager manager = go.AddComponent<TestAudioManager>();
        // Enum.GetNames returns Music, Sfx and Voice in declaration order.
        manager.m_Categories.AddRange(Enum.GetNames(typeof(ESoundCategory)));
        go.SetActive(true);
        return manager;
    }

    /// <summary>
    /// Pairs a bank with the category it should load into; LoadSoundBank also has an overload that
    /// takes a plain RData.
    /// </summary>
    private static RDataAndEnum<ESoundCategory> Entry(RData aData, ESoundCategory aCategory)
    {
        return new RDataAndEnum<ESoundCategory> { m_RData = aData, m_Enum = aCategory };
    }

    [Fact]
    public void SoundBankLoadsIntoItsCategoryTakesTheCategoryVolumeAndUnloads()
    {
        EngineLoop.Reset();
        TestAudioManager manager = MakeManager();
        // The subclass is the AudioManager singleton, so calls made through
        // MonoSingleton<AudioManager>.Instance reach this manager.
        Assert.Same(manager, MonoSingleton<AudioManager>.Instance);
        RData music = MakeBank("MusicBankA");

        // The volume is set before the bank exists, and the 0.5 check further down confirms that
        // the bank picks it up when it is instantiated.
        manager.SetCategoryVolume("Music", 0.5f);
        RDataAndEnum<ESoundCategory> loaded = null;
        MonoSingleton<AudioManager>.Instance.LoadSoundBank(Entry(music, ESoundCategory.Music), b => loaded = b);
        // Straight after the request the bank counts as loading but not yet loaded.
        Assert.True(manager.IsSoundBankInLoadingState(music));
        // Steps at most 10 frames and stops as soon as the callback has fired.
        EngineLoop.Run(10, () => loaded != null);

        Assert.Same(music, loaded.m_RData);
        Assert.True(manager.IsSoundBankLoaded(music));
        Assert.False(manager.IsSoundBankInLoadingState(music));
        TestSoundBank bank = manager.Bank(music);
        // The bank instance is parented under the manager's transform.
        Assert.Same(manager.transform, bank.transform.parent);
        Assert.Equal(0.5f, bank.m_Volume);
        // The loaded prefab is released from the data cache once the bank is instantiated.
        Assert.Equal(0, RDataDictionary.GetRDataInstanceCount(music));

        // A new volume is pushed at once to banks already in the category. Sfx was never set, so
        // it reads the default of 1.
        manager.SetCategoryVolume("Music", 0.25f);
        Assert.Equal(0.25f, bank.m_Volume);
        Assert.Equal(0.25f, manager.GetCategoryVolume("Music"));
        Assert.Equal(1f, manager.GetCategoryVolume("Sfx"));

        // Unloading clears the loaded flag immediately, but a Unity object is only destroyed at
        // the end of a frame, so one Step is needed before the null check sees the bank gone.
        manager.UnloadSoundBank(music);
        Assert.False(manager.IsSoundBankLoaded(music));
        EngineLoop.Step();
        Assert.True(bank == null);
    }

    [Fact]
    public void LoadingRulesRefuseRepeatsUnknownCategoriesAndAlwaysCallBack()
    {
        EngineLoop.Reset();
        TestAudioManager manager = MakeManager();
        RData sfx = MakeBank("SfxBankB");
        RData voice = MakeBank("VoiceBankB");
        RData stray = MakeBank("StrayBankB");

        // The same bank asked twice while it loads is loaded once; both callers are called back.
        int calls = 0;
        // Both requests arrive before either finishes. The second joins the first, so both
        // callbacks fire but only one TestSoundBank is created under the manager.
        manager.LoadSoundBank(Entry(sfx, ESoundCategory.Sfx), b => calls++);
        manager.LoadSoundBank(Entry(sfx, ESoundCategory.Sfx), b => calls++);
        EngineLoop.Run(10, () => calls == 2);
        Assert.Equal(2, calls);
        Assert.True(manager.IsSoundBankLoaded(sfx));
        Assert.Single(manager.GetComponentsInChildren<TestSoundBank>());

        // A bank keeps the category it was first given.
        bool wrongCategoryDone = false;
        // Unloading first ensures the refusal comes from the category mismatch, not from the bank
        // being loaded already.
        manager.UnloadSoundBank(sfx);
        manager.LoadSoundBank(Entry(sfx, ESoundCategory.Voice), b => wrongCategoryDone = true);
        EngineLoop.Run(10, () => wrongCategoryDone);
        Assert.True(wrongCategoryDone);
        Assert.False(manager.IsSoundBankLoaded(sfx));

        // A plain RData never given a category is refused, yet its caller is called back.
        RData strayDone = null;
        // The callback receives the very RData object that was passed in, which the Same check
        // below relies on.
        manager.LoadSoundBank(stray, b => strayDone = b);
        EngineLoop.Run(10, () => strayDone != null);
        Assert.Same(stray, strayDone);
        Assert.False(manager.IsSoundBankLoaded(stray));

        // Unknown categories: volume changes are ignored and read as silent.
        manager.SetCategoryVolume("Ambience", 0.5f);
        // Here 0 means the category was not found, since no volume of 0 was ever set.
        Assert.Equal(0f, manager.GetCategoryVolume("Ambience"));

        // Changing banks unloads what was loaded before loading the new set.
        List<RDataAndEnum<ESoundCategory>> changed = null;
        // A null callback is accepted, so the test waits on IsSoundBankLoaded instead.
        manager.LoadSoundBank(Entry(sfx, ESoundCategory.Sfx), null);
        EngineLoop.Run(10, () => manager.IsSoundBankLoaded(sfx));
        manager.ChangeSoundBanks(new List<RDataAndEnum<ESoundCategory>> { Entry(voice, ESoundCategory.Voice) }, l => changed = l);
        // sfx is already unloaded when ChangeSoundBanks returns, before any frame runs, while
        // voice only loads over the frames that follow.
        Assert.False(manager.IsSoundBankLoaded(sfx));
        EngineLoop.Run(10, () => changed != null);
        Assert.True(manager.IsSoundBankLoaded(voice));
    }
}
