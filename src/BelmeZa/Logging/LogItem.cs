namespace BelmeZa.Logging
{
    /// <summary>
    /// Used by the various LogXYZ methods to wrap vars into a formated string.
    ///  
    /// Supports Unity RTF tags: http://docs.unity3d.com/Manual/StyledText.html
    /// Statically cached, see http://gameprogrammingpatterns.com/flyweight.html
    /// </summary>
    public class LogItem
    {
        #region Constants
        /// <summary>
        /// A tagged message reads "tag: message", for example "Net: connected".
        /// </summary>
        private const string TAGGED_FORMAT_STR = "{0}: {1}";
        #endregion // Constants


        #region Fields
        public LogType Level;
        /// <summary>
        /// Unity has no tag field, so the tag is put into the text when ToString runs.
        /// </summary>
        public string Tag; // tag is not supported by unity, needs post-format hack!
        public string Format;
        public object[] Args;
        #endregion // Fields


        public LogItem()
        {
            // Level, tag, format and args all start null; ToString needs Format set before it is
            // called.
            Level = null;
            Tag = null;
            Format = null;
            Args = null;
        }

        public LogItem(LogType aLevel, string aTag, string aFormat, params object[] aArgs)
        {
            Level = aLevel;
            Tag = aTag;
            Format = aFormat;
            Args = aArgs;
        }


        public override string ToString()
        {
            // An empty tag is treated the same as no tag, giving the bare formatted message.
            if (string.IsNullOrEmpty(Tag))
            {
                return string.Format(Format, Args);
            }
            else
            {
                // RTF tag unescaped '{' hack!
                return string.Format(TAGGED_FORMAT_STR, Tag, string.Format(Format, Args))
                              .Replace("{{", "{")
                              .Replace("}}", "}");
            }
        }
    }
}
