/*
 * Holds the HUD's data (currencies, hype, tweet count and remaining seconds) and raises a
 * model-updated notification after each setter so listeners can refresh. The timer text is built
 * when it is read and cached, so it is only reformatted when the minutes or seconds change.
 */
using BelmeZa;

public class ShowdownHUDModel : BaseModel
{
	/// <summary>
	/// Minutes are unpadded and seconds take two digits: 125 becomes "2:05".
	/// </summary>
	private const string		TIMER_STRING_FORMAT = "{0}:{1:00}";

	public int			UserSoftCurrency { get; private set; }
	public int			UserHardCurrency { get; private set; }
	public float 		HypeGaugeValue { get; private set; }
	public int 			TweetNotificationAmount { get; private set; }
	private int			mRemainingSeconds;

	/// <summary>
	/// Null until the first read, which forces the first format.
	/// </summary>
	private string		mCachedTimer;
	private int 		mCachedMinutes;
	private int 		mCachedSeconds;

    protected override void Destroy()
    {
    }

    public override void Initialize()
    {
    }
	public string ConventionTimerValue
	{
		get
		{
			return GetFormattedTimerValue( mRemainingSeconds );
		}
	}

	public void UpdateUserCashAmount(int aUserCash, int aUserHardCurrency)
	{
		UserSoftCurrency = aUserCash;
		UserHardCurrency = aUserHardCurrency;

		RaiseModelUpdated();
	}

	public void UpdateRemainingSeconds(int aRemainingSeconds)
	{
		mRemainingSeconds = aRemainingSeconds;
		RaiseModelUpdated();
	}

	public void UpdateHypeAmount(float aHype)
	{
		HypeGaugeValue = aHype;
		RaiseModelUpdated();
	}

	public void UpdateTweetNotificationAmount(int aAmount)
	{
		TweetNotificationAmount = aAmount;
		RaiseModelUpdated();
	}

	
	/// <summary>
	/// For example, 3605 gives 60 minutes and 5 seconds, so "60:05". Hours are not split out.
	/// Repeated reads within the same second return the cached string.
	/// </summary>
	private string GetFormattedTimerValue(int aRemainingSeconds)
	{
		int minutes		= aRemainingSeconds / 60;
		int seconds		= aRemainingSeconds % 60;

		if( mCachedTimer == null || minutes != mCachedMinutes || seconds != mCachedSeconds )
		{
			mCachedMinutes = minutes;
			mCachedSeconds = seconds; 
			mCachedTimer = string.Format( TIMER_STRING_FORMAT, minutes, seconds ); 
		
			return mCachedTimer;
		}

		return mCachedTimer;
		
	}
}
