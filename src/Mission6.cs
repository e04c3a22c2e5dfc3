/*
 * Advances progress for every tweet reply raised by TweetModule, ignoring both tweets passed to
 * the handler. StartMission subscribes, and Destroy unsubscribes only while the module is still
 * instantiated.
 */
using BelmeZa;
using com.garrarel.conman.mission.specialization;

public class Mission6 : AbstractMission
{
    #region Public methods
  
    #endregion

    #region Private methods

    protected override void Destroy()
    {
        if (MonoSingleton<TweetModule>.IsInstantiated)
        {
            MonoSingleton<TweetModule>.Instance.TweetReplied -= OnTweetReplied;
        }
    }

    protected override void StartMission()
    {
        MonoSingleton<TweetModule>.Instance.TweetReplied += OnTweetReplied;
    }

    private void OnTweetReplied(Tweet aOriginal, Tweet aReply)
    {
        IncrementProgress();
    }

    #endregion
}
