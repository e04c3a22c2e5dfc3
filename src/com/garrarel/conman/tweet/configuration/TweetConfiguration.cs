/*
 * Holds two tweet counts as serializable Template data: tweets displayed in the feed and tweets
 * saved on the device.
 */
using com.garrarel.snowstorm.template;

namespace com.garrarel.conman.tweet.configuration
{
    [System.Serializable]
    public class TweetConfiguration : Template
    {
        /// <summary>
        /// A plain int with no bounds check in this class.
        /// </summary>
        public int tweetsDisplayedInFeed;

        public int tweetsSavedOnDevice;
        
        public TweetConfiguration()
        {
        
        }
    
        public override string ToString()
        {
            return "[TweetConfiguration " 
                    + "tweetsDisplayedInFeed=\"" + tweetsDisplayedInFeed + "\", "
                    + "tweetsSavedOnDevice=\"" + tweetsSavedOnDevice + "\"]";
        }
    }
}
