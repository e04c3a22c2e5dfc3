/*
 * Drives the audio manager through the test engine loop. Each sound bank is a prefab holding
 * generated clips, registered under Resources and named by an RData entry, and both banks load
 * asynchronously before anything plays. Frame steps move loading, playback and fades forward. The
 * clip lengths in seconds decide when a voice over ends.
 */
using BelmeZa;
using BelmeZa.CommonInterface.RData;
using UnityEngine;
using Xunit;

/// <summary>The game's audio manager: music, sounds and voice overs played from loaded sound banks.</summary>
public class ConManAudioTests
{
    /// <summary>A sound bank prefab with clips of those lengths (seconds), in Resources under Sound/.</summary>
    private static RDataAndSoundCategory Bank(string aName, ESoundCategory aCategory, params (string name, int seconds)[] aClips)
    {
        using (EngineLoop.AssetScope())
        {
            GameObject prefab = new GameObject(aName);
            ConManSoundBank bank = prefab.AddComponent<ConManSoundBank>();
            // Each clip has seconds*1000 samples at 1000 Hz on one channel, so its length is
            // exactly the given number of seconds.
            foreach (var clip in aClips) bank.m_Clips.Add(AudioClip.Create(clip.name, clip.seconds * 1000, 1, 1000, false));
            Resources.Register("Sound/" + aName, prefab);
        }
        // The RData entry points at folder Sound and the bank's name, so loading the bank resolves
        // to the prefab registered just above.
        RDataDictionary.AddValue("bank-" + aName, new RDataValue("Sound", aName, typeof(GameObject).AssemblyQualifiedName, RDataValueType.Resources));
        return new RDataAndSoundCategory { m_RData = new RData("bank-" + aName), m_Enum = aCategory };
    }

    private static float HeardVolume(IAudioObject aSound)
    {
        // Casts the audio object to Component, so this works only for audio objects that are
        // components with an AudioSource on the same object.
        return ((Component)aSound).GetComponent<AudioSource>().volume;
    }

    [Fact]
    public void MusicAndVoiceOversPlayFromTheLoadedBanksAtTheirCategoryVolume()
    {
        EngineLoop.Reset();
        ConManAudioManager audio = ConManAudioManager.Instance;
        RDataAndSoundCategory music = Bank("Music", ESoundCategory.Music, (EMusic.convention_theme, 30), (EMusic.fever, 30));
        RDataAndSoundCategory voices = Bank("VoiceOverEN", ESoundCategory.Sfx, ("wray_hello", 1));
        audio.LoadSoundBank<ESoundCategory>(music, null);
        audio.LoadSoundBank<ESoundCategory>(voices, null);
        // Waits up to 10 frames for both banks to finish loading.
        EngineLoop.Run(10, () => audio.IsSoundBankLoaded(music) && audio.IsSoundBankLoaded(voices));
        audio.SetMusicVolume(0.5f);

        // UpdateConventionMusic is called with the same track both before and after PlayMusic, and
        // the theme is still playing afterwards.
        audio.UpdateConventionMusic(EMusic.convention_theme);
        IAudioObject theme = audio.PlayMusic(EMusic.convention_theme);
        audio.UpdateConventionMusic(EMusic.convention_theme);
        EngineLoop.Step();
        Assert.True(theme.IsPlaying());
        Assert.Equal(0.5f, HeardVolume(theme));

        IAudioObject voice = audio.PlayVoiceOver("wray_hello", pitchMin: 0f);
        EngineLoop.Step();
        Assert.True(audio.IsVoiceOverPlaying("wray_hello"));
        // The voice over plays at full volume 1, even though the music volume is 0.5.
        Assert.Equal(1f, HeardVolume(voice));
        // Forty more frames are enough for the one-second clip to end. Afterwards its component
        // compares equal to null, meaning it was destroyed.
        EngineLoop.Run(40);
        Assert.False(audio.IsVoiceOverPlaying("wray_hello"));
        Assert.True(voice as Component == null);
        // A sound id that no loaded bank contains plays nothing and returns null.
        Assert.Null(audio.PlaySFX("sfx_not_in_any_bank"));

        // Another music takes over; stopping it fades it out first.
        audio.UpdateConventionMusic(EMusic.fever);
        Assert.False(theme.IsPlaying());
        audio.StopMusic(0.5f);
        EngineLoop.Step();
        // StopMusic returns true while the fade is still running, and false once 30 frames later
        // the music has fully stopped.
        Assert.True(audio.StopMusic(0.5f));
        EngineLoop.Run(30);
        Assert.False(audio.StopMusic(0f));
    }
}
