/*
 * Replaces every exact occurrence of TagToReplace with Replacement, e.g. "{player}" with "Hero"
 * turns "Hi {player}" into "Hi Hero"; a null or empty tag throws during Execute.
 */
using System;

namespace allalor.localization.driver.replacement
{
    public class StringReplacementTag : AbstractReplacementTag
    {
        public StringReplacementTag(string tagToReplace, string replacement)
            : base(replacement)
        {
            TagToReplace = tagToReplace;
        }

        public string TagToReplace { get; private set; }

        public override string Execute(string stringToReplace)
        {
            return stringToReplace.Replace(TagToReplace, Replacement);
        }
    }
}
