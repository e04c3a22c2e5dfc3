/*
 * Signs the player into the platform's social service as one loading step. Execute enables the
 * default achievement completion banner, subscribes to both authentication outcomes and starts
 * authentication. On success the step unsubscribes, then loads and caches the user's scores for
 * two leaderboards, then the user's achievements, reporting progress 0.33, 0.66 and 1 along the
 * chain. A failed sign-in also ends the step with Success, so loading goes on without social data.
 */
using UnityEngine;
using BelmeZa;
using UnityEngine.SocialPlatforms.GameCenter;

public class SocialAuthenticationLoadingStep : AbstractLoadingStep
{
    public SocialAuthenticationLoadingStep(ILoadingStepHandler aLoadingStepHandler, int aStepWeight)
    : base(aLoadingStepHandler, aStepWeight)
    {
        TrackingName = "authentication";
    }

    //-------------------------------------------------------------------------
    public override void Execute()
    {
        GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
        
        // Both events are subscribed before Authenticate, so a result raised from inside that call
        // is still handled; each handler removes both.
        MonoSingleton<SocialModule>.Instance.UserAuthenticated += OnUserAuthenticated;
        MonoSingleton<SocialModule>.Instance.UserNotAuthenticated += OnUserNotAuthenticated;
        
        MonoSingleton<SocialModule>.Instance.Authenticate();
    }

    //-------------------------------------------------------------------------
    private void OnUserAuthenticated()
    {
        MonoSingleton<SocialModule>.Instance.UserAuthenticated -= OnUserAuthenticated;
        MonoSingleton<SocialModule>.Instance.UserNotAuthenticated -= OnUserNotAuthenticated;

        Progress = 0.33f;
        NotifyLoadingStepUpdated();

        string[] leaderboardIdList = new string[] {
            ELeaderboard.Visitors,
            ELeaderboard.FeverModes
        };

        MonoSingleton<SocialModule>.Instance.LeaderboardController.LoadAndCacheUserScores(leaderboardIdList, OnUserScoresLoaded);
    }

    //-------------------------------------------------------------------------
    private void OnUserScoresLoaded()
    {
        Progress = 0.66f;
        NotifyLoadingStepUpdated();
        
        // Achievements are requested only after the scores have loaded, so the two requests run
        // one after the other.
        MonoSingleton<SocialModule>.Instance.AchievementController.LoadAndCacheUserAchievements(OnUserAchievementsLoaded);
    }

    //-------------------------------------------------------------------------
    private void OnUserAchievementsLoaded()
    {
        Progress = 1;
        
        NotifyLoadingStepCompleted(TitleModel.ETitleStatusCode.Success);
    }

    //-------------------------------------------------------------------------
    private void OnUserNotAuthenticated()
    {
        MonoSingleton<SocialModule>.Instance.UserAuthenticated -= OnUserAuthenticated;
        MonoSingleton<SocialModule>.Instance.UserNotAuthenticated -= OnUserNotAuthenticated;
        
        NotifyLoadingStepCompleted(TitleModel.ETitleStatusCode.Success);
    }
}
