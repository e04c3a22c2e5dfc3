/*
 * Plays a one-shot raindrop clip on a newly created object and arranges for its removal. Awake
 * adds the clip player and an AutoDestroyable with a 1.2 second duration on the unscaled time
 * context. Initialize must be called afterwards with a library so that the clip can find its
 * skeleton and start.
 */
using BelmeZa;
using System;
using UnityEngine;

public class RaindropVfx : MonoBehaviour {
    //------------------------------------------------------------------------
    #region Constants

    private const string SkeletonName = "vfx/raindrop";
    private const string AnimationName = "once";

    #endregion Constants

    //------------------------------------------------------------------------
    #region Private Fields and Properties

    private RuntimeMovieClip mRuntimeMovieClip;

    #endregion Private Fields and Properties


    //------------------------------------------------------------------------
    #region Unity Methods

    private void Awake() {
        // Unity runs Awake during AddComponent, so this clip component already exists when
        // ArisenAction calls Initialize right after adding RaindropVfx.
        mRuntimeMovieClip = gameObject.AddComponent<RuntimeMovieClip>();
        AutoDestroyable autoDestroyable = gameObject.AddComponent<AutoDestroyable>();
        autoDestroyable.Duration = 1.2f;
        autoDestroyable.TimeContext = MonoSingleton<TimeModule>.Instance.GetTimeContext(ETimeContext.Unscaled);
    }

    #endregion Unity Methods

    //------------------------------------------------------------------------
    #region Public and Internal Methods

    public void Initialize(MovieClipLibrary aMovieClipLibrary) {
        try {
            // The skeleton index is looked up by name in the library passed in, which ArisenAction
            // takes from the performer's animation controller.
            byte dropSkeletonIndex = aMovieClipLibrary.skeletons.lookup[SkeletonName];
            mRuntimeMovieClip.Init(aMovieClipLibrary, dropSkeletonIndex, 0, 255, 0, false, true, false, float.NaN);
            mRuntimeMovieClip.meshUpdateBounds = false;
            mRuntimeMovieClip.GotoAndPlay(AnimationName);
        } catch (Exception) {
        }
    }
    
    #endregion Public and Internal Methods
}
