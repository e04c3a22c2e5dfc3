/*
 * Collectible task that calls IncrementProgress on every reply raised by the tweet module's
 * TweetReplied event, ignoring both tweets passed in.
 */
using BelmeZa;

public class CollectibleTask8 : AbstractCollectibleTask
{
    public override ECollectibleTask Type
    {
        get { return ECollectibleTask.SolveIssue; }
    }

    protected override void AddListener()
    {
        TweetModule module = MonoSingleton<TweetModule>.Instance;
        module.TweetReplied += OnTweetReplied;
    }

    protected override void RemoveListener()
    {
        // Skips unsubscribing when the module singleton is not instantiated, instead of reaching
        // for Instance.
        if (MonoSingleton<TweetModule>.IsInstantiated == true)
        {
            TweetModule module = MonoSingleton<TweetModule>.Instance;
            module.TweetReplied -= OnTweetReplied;
        }
    }

    private void OnTweetReplied(Tweet aOriginal, Tweet aReply)
    {
        IncrementProgress();
    }
}
