/*
 * Describes a run of consecutive entries in a section's string list, from Start to End inclusive;
 * a default instance, with both indices at -1, means nothing was found.
 */
namespace allalor.localization.driver
{
    /// <summary>
    /// Represents the start and end index of a range of string within the strings array.
    /// </summary>
    public class LocalizerIndexRange
    {
        public LocalizerIndexRange()
        {
            Start = -1;
            End = -1;
            IsFound = false;
        }

        public string SectionName { get; set; }
        public string Search { get; set; }
        public int Start { get; set; }
        public int End { get; set; }
        public bool IsFound { get; set; }

        public int Length
        {
            get
            {
                // Example: Start 3 and End 7 give 5, Start equal to End gives 1, and IsFound false
                // gives 0 whatever the indices hold.
                var nbResult = 1;
                if (!IsFound)
                {
                    nbResult = 0;
                }
                else if (End != Start)
                {
                    nbResult = End - Start + 1;
                }
                return nbResult;
            }
            set
            {
                // Zero or less clears the range; a smaller positive value moves End down, e.g.
                // Start 3, End 7 and Length 2 give End 4; a larger value changes nothing.
                if (value <= 0)
                {
                    IsFound = false;
                    Start = -1;
                    End = -1;
                }
                else if (value < Length)
                {
                    if (value == 1)
                    {
                        End = Start;
                    }
                    else
                    {
                        End = Start + value - 1;
                    }
                }
            }
        }

        public bool IsValid(int listLength)
        {
            return Start > -1 && Start < listLength && End > -1 && End < listLength;
        }
    }
}
