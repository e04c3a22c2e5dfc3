/*
 * Replaces every match of a regular expression with Replacement, where $1-style group references
 * work; e.g. pattern "\{(\w+)\}" with "[$1]" turns "{hp}" into "[hp]".
 */
using System;
using System.Text.RegularExpressions;

namespace allalor.localization.driver.replacement
{
    public class RegExpReplacementTag : AbstractReplacementTag
    {
        public RegExpReplacementTag(Regex tagToReplace, string replacement)
            : base(replacement)
        {
            TagToReplace = tagToReplace;
        }

        public Regex TagToReplace { get; private set; }

        public override string Execute(string stringToReplace)
        {
            return TagToReplace.Replace(stringToReplace, Replacement);
        }
    }
}
