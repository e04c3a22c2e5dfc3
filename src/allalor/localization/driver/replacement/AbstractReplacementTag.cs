using System;

namespace allalor.localization.driver.replacement
{
    /// <summary>
    /// Base for substitutions the driver runs over each returned string, each tag's output feeding
    /// the next; the constructor rejects null or empty replacement text.
    /// </summary>
    public abstract class AbstractReplacementTag
    {
        public abstract string Execute(string stringToReplace);

        public string Replacement { get; private set; }

        protected AbstractReplacementTag(string replacement)
        {
            if (string.IsNullOrEmpty(replacement))
                throw new ArgumentNullException("replacement");

            Replacement = replacement;
        }
    }
}
