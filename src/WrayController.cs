/*
 * Drives Wray's presence in his booth. Initialize sets up animation and hides him, SpawnIn shows
 * him and plays the spawn animation, and SpawnOut hides him once its animation ends. He is shown
 * and hidden by scaling ToggleableComponents to one or zero. Two looping coroutines play
 * voice-overs: cheers every 25 to 30 seconds from SpawnIn to SpawnOut, and fever lines every 4 to
 * 6 seconds from StartFeverMode to EndFeverMode. The stored coroutine handles and the pending
 * spawn callback also act as flags that SignAutograph checks before starting an autograph.
 */
using System;
using System.Collections;
using com.garrarel.conman.convention.wray.configuration;
using com.garrarel.conman.character.type;
using BelmeZa;
using UnityEngine;

public class WrayController : MonoBehaviour
{
    /// <summary>
    /// Bounds in seconds for the random wait between fever lines.
    /// </summary>
    private const float MinimumWrayVoiceOverInterval = 4f;
    private const float MaximumWrayVoiceOverInterval = 6f;
    /// <summary>
    /// Bounds in seconds for the random wait between cheers.
    /// </summary>
    private const float MinimumCheerVoiceOverInterval = 25f;
    private const float MaximumCheerVoiceOverInterval = 30f;

    public Transform ToggleableComponents;

    AnimationSystem mAnimationSystem;
    TweetSender mTweetSender;
    bool mIsWrayInHisBooth;
    /// <summary>
    /// Non-null from SpawnIn until the spawn-in animation finishes, which SignAutograph uses to
    /// refuse autographs mid-spawn.
    /// </summary>
    Action mSpawnInCallback;
    /// <summary>
    /// Non-null only while fever voice-overs run, which also blocks autographs.
    /// </summary>
    IEnumerator mWrayVoiceOversCoroutine;
    IEnumerator mCheerVoiceOversCoroutine;
    bool mIsSigningAutograph;

    #region Unity API

    private void OnDestroy()
    {
        StopWrayVoiceOversCoroutine();
        StopCheerVoiceOversCoroutine();
    }

    private void Awake()
    {
        WrayConfiguration wrayConfiguration = BelmeZa.MonoSingleton<TemplateManager>.Instance.GetFirstTemplate<WrayConfiguration>();
        mAnimationSystem = GetComponent<AnimationSystem>();
        mAnimationSystem.IsFacingDirectionUpdated = false;
        mTweetSender = GetComponent<TweetSender>();
        mTweetSender.AuthorNameLocalizationId = wrayConfiguration.nameLocalizationId;
    }

    #endregion

    /// <summary>
    /// Hides Wray first so he stays invisible until SpawnIn, then sets his facing from the booth
    /// rotation.
    /// </summary>
    public void Initialize(byte aRotation)
    {
        // Initialize Wray's animation system
        int lWrayIdentifier = BelmeZa.MonoSingleton<ResourceModule>.Instance.Npc.WrayCharacterId;
        AbstractCharacter lWrayCharacter = BelmeZa.MonoSingleton<DialogModule>.Instance.GetCharacterByReferenceIdentifier(lWrayIdentifier);
        mAnimationSystem.Initialize(BelmeZa.MonoSingleton<ResourceModule>.Instance.Crowd.GetMovieClipResource(), lWrayCharacter);
        // Wray must start invisible
        Hide();
        UpdateFacingPosition(aRotation);
    }

    public void SpawnIn(Action aCallback)
    {
        mSpawnInCallback = aCallback;
        // Starting is skipped when a cheer loop already runs, so repeated SpawnIn calls don't
        // stack loops.
        StartCheerVoiceOversCoroutine();
        Show();
        mAnimationSystem.Play(SkinAnimations.EAnimations.SpawnIn, OnSpawnInAnimationComplete);
    }

    public void SpawnOut()
    {
        StopCheerVoiceOversCoroutine();
        // Ends any autograph state before the spawn-out animation plays.
        mIsSigningAutograph = false;
        mAnimationSystem.Play(SkinAnimations.EAnimations.SpawnOut, OnSpawnOutAnimationComplete);
    }

    void OnSpawnInAnimationComplete()
    {
        mAnimationSystem.Play(SkinAnimations.EAnimations.Idle);
        // The callback is raised before being cleared; clearing it is what lets SignAutograph
        // proceed afterwards.
        mSpawnInCallback.Raise();
        mSpawnInCallback = null;
    }

    void OnSpawnOutAnimationComplete()
    {
        Hide();
    }

    public void StartFeverMode()
    {
        mIsSigningAutograph = false;
        mAnimationSystem.Play(SkinAnimations.EAnimations.WrayHappy);
        // Keeping the handle is what lets SignAutograph block autographs during fever mode and
        // lets EndFeverMode stop the loop.
        mWrayVoiceOversCoroutine = PlayWrayVoiceOversCoroutine();
        StartCoroutine(mWrayVoiceOversCoroutine);
    }

    public void EndFeverMode()
    {
        mAnimationSystem.Play(SkinAnimations.EAnimations.Idle);
        StopWrayVoiceOversCoroutine();
        mTweetSender.SendTweet(MonoSingleton<BuffModule>.Instance.Configuration.feverModeEndTweetId);
    }

    /// <summary>
    /// Starts an autograph only when no autograph is in progress, fever voice-overs are off and
    /// spawn-in has finished; the message is broadcast at the start, before the animation
    /// completes.
    /// </summary>
    public void SignAutograph()
    {
        // Don't allow multiple autographs
        if (mIsSigningAutograph)
        {
            return;
        }

        // Don't allow autographs if Wray is having a conversation...
        if (mWrayVoiceOversCoroutine != null)
        {
            return;
        }

        // ... or if Wray is still spawning in
        if (mSpawnInCallback != null)
        {
            return;
        }

        mIsSigningAutograph = true;
        mAnimationSystem.Play(SkinAnimations.EAnimations.WrayAutograph, OnAutographSigned);
        BelmeZa.Messenger.Broadcast("WrayAutographSigned");
    }

    private void OnAutographSigned()
    {
        mIsSigningAutograph = false;
        mAnimationSystem.Play(SkinAnimations.EAnimations.Idle);
    }

    public void UpdateFacingPosition(byte aBoothRotation)
    {
        // Face West when Wray is on the right side of the booth
        if (aBoothRotation == (byte) EBoothRotation.North || aBoothRotation == (byte) EBoothRotation.East)
        {
            mAnimationSystem.ForceLookingDirectionToLeft();
        }
        // Face East when Wray is on the left side of the booth
        else
        {
            mAnimationSystem.ForceLookingDirectionToRight();
        }
    }

    void Show()
    {
        mIsWrayInHisBooth = true;
        ToggleableComponents.localScale = Vector3.one;
    }

    void Hide()
    {
        mIsWrayInHisBooth = false;
        ToggleableComponents.localScale = Vector3.zero;
    }

    #region Wray Voice-Overs

    /// <summary>
    /// Loops until stopped; while the convention is paused it skips the line but keeps waiting, so
    /// the timing continues.
    /// </summary>
    static IEnumerator PlayWrayVoiceOversCoroutine()
    {
        while (true)
        {
            if (!MonoSingleton<ConventionModule>.Instance.IsConventionPaused)
            {
                ConManAudioManager.Instance.PlayVoiceOver("wray_fever_mode_line");
            }

            // For example, a roll of 5.2 waits 5.2 seconds before the next check.
            float waitInterval = UnityEngine.Random.Range(MinimumWrayVoiceOverInterval, MaximumWrayVoiceOverInterval);
            yield return new WaitForSeconds(waitInterval);
        }
    }

    void StopWrayVoiceOversCoroutine()
    {
        // Returning early lets this be called when no loop runs, as from OnDestroy and
        // EndFeverMode.
        if (mWrayVoiceOversCoroutine == null)
        {
            return;
        }

        StopCoroutine(mWrayVoiceOversCoroutine);
        mWrayVoiceOversCoroutine = null;
    }

    #endregion

    #region Cheer Voice-Overs

    private void StartCheerVoiceOversCoroutine()
    {
        if (mCheerVoiceOversCoroutine != null)
        {
            return;
        }

        mCheerVoiceOversCoroutine = PlayCheerVoiceOversCoroutine();
        StartCoroutine(mCheerVoiceOversCoroutine);
    }

    private void StopCheerVoiceOversCoroutine()
    {
        if (mCheerVoiceOversCoroutine == null)
        {
            return;
        }

        StopCoroutine(mCheerVoiceOversCoroutine);
        mCheerVoiceOversCoroutine = null;
    }

    IEnumerator PlayCheerVoiceOversCoroutine()
    {
        while (true)
        {
            // Cheers play only when the convention isn't paused and Wray is shown.
            if (!MonoSingleton<ConventionModule>.Instance.IsConventionPaused
                && mIsWrayInHisBooth)
            {
                ConManAudioManager.Instance.PlayVoiceOver(GetRandomCheerVoiceOver());
            }

            float waitInterval = UnityEngine.Random.Range(MinimumCheerVoiceOverInterval, MaximumCheerVoiceOverInterval);
            yield return new WaitForSeconds(waitInterval);
        }
    }

    static string GetRandomCheerVoiceOver()
    {
        // Picks male or female with roughly even odds; a value of exactly 0.5 picks female.
        return UnityEngine.Random.value > 0.5f ? "generic_male_cheer_wray" : "generic_female_cheer_wray";
    }
    #endregion
}
