/*
 * Appends the parts of a logging event to a caller-supplied StringBuilder, one helper per part, so
 * a caller can build a line by calling them in sequence. Most single-field helpers end with a
 * space so the next part lines up after it. The location helpers come in two overloads, one
 * reading the event's LocationInformation and one reading a single StackFrameItem.
 * RenderStackFrames puts each frame on its own tab-indented line by reusing RenderStackFrameItem.
 * ConsolePlusAlert uses RenderLaidOutMessage followed by RenderStackFrames to build its stored
 * text.
 */
using System.Text;

namespace BelmeZa
{
    /// <summary>
    /// Helpers that render the parts of a <see cref="ConsolePlusEvent"/>
    /// to a <see cref="StringBuilder"/>.
    /// </summary>
    public static class ConsolePlusRendering
    {
        public static void RenderLaidOutMessage(StringBuilder aOutput, ConsolePlusEvent aLogEvt)
        {
            // Appends the laid-out message as is, with no separator before or after.
            aOutput.Append(aLogEvt.LaidOutMessage);
        }

        public static void RenderTimeStamp_ms(StringBuilder aOutput, ConsolePlusEvent aLogEvt)
        {
            // For example, a value of 1234 appends "1234ms ".
            aOutput.Append(aLogEvt.TimeStamp_ms).Append("ms ");
        }

        public static void RenderThreadName(StringBuilder aOutput, ConsolePlusEvent aLogEvt)
        {
            aOutput.Append("[").Append(aLogEvt.ThreadName).Append("] ");
        }

        public static void RenderLevel(StringBuilder aOutput, ConsolePlusEvent aLogEvt)
        {
            // The display name comes from the event's name table, indexed by the level's enum
            // value.
            aOutput.Append(aLogEvt.LevelDisplayName).Append(" ");
        }

        public static void RenderLoggerName(StringBuilder aOutput, ConsolePlusEvent aLogEvt)
        {
            aOutput.Append(aLogEvt.LoggerName).Append(" ");
        }

        public static void RenderLocationInfo(StringBuilder aOutput, ConsolePlusEvent aLogEvt, bool aShowClassAndMethodNames = true, bool aShowFileNameAndLineNumber = true)
        {
            // With both flags on, the output is "[in Foo.Bar() (Foo.cs:12)] "; with only class and
            // method it is "[in Foo.Bar()] "; with neither, nothing is appended.
            if (aShowClassAndMethodNames || aShowFileNameAndLineNumber)
            {
                aOutput.Append("[in ");

                if (aShowClassAndMethodNames)
                {
                    RenderClassAndMethodNames(aOutput, aLogEvt);

                    if (aShowFileNameAndLineNumber)
                    {
                        aOutput.Append(" ");
                    }
                }

                if (aShowFileNameAndLineNumber)
                {
                    aOutput.Append("(");

                    RenderFileNameAndLineNumber(aOutput, aLogEvt);

                    aOutput.Append(")");
                }

                aOutput.Append("] ");

            }
        }

        public static void RenderStackFrameItem(StringBuilder aOutput, StackFrameItem aStackFrameItem, bool aShowClassAndMethodNames = true, bool aShowFileNameAndLineNumber = true)
        {
            // Same layout as RenderLocationInfo but without the "[in" and "]" wrapper or a
            // trailing space.
            if (aShowClassAndMethodNames)
            {
                RenderClassAndMethodNames(aOutput, aStackFrameItem);

                if (aShowFileNameAndLineNumber)
                {
                    aOutput.Append(" ");
                }
            }

            if (aShowFileNameAndLineNumber)
            {
                aOutput.Append("(");

                RenderFileNameAndLineNumber(aOutput, aStackFrameItem);

                aOutput.Append(")");
            }
        }

        /// <summary>
        /// The event-based location helpers read LocationInformation without a null check, so
        /// callers must make sure it is set.
        /// </summary>
        public static void RenderClassAndMethodNames(StringBuilder aOutput, ConsolePlusEvent aLogEvt)
        {
            aOutput.Append(aLogEvt.LocationInformation.ClassName).Append(".")
                    .Append(aLogEvt.LocationInformation.MethodName).Append("()");
        }

        /// <summary>
        /// Unlike the event overload, no "()" follows the method name.
        /// </summary>
        public static void RenderClassAndMethodNames(StringBuilder aOutput, StackFrameItem aStackFrameItem)
        {
            aOutput.Append(aStackFrameItem.ClassName).Append(".")
                    .Append(aStackFrameItem.MethodName);
        }

        public static void RenderFileNameAndLineNumber(StringBuilder aOutput, ConsolePlusEvent aLogEvt)
        {
            aOutput.Append(aLogEvt.LocationInformation.FileName).Append(":")
                    .Append(aLogEvt.LocationInformation.LineNumber);
        }

        public static void RenderFileNameAndLineNumber(StringBuilder aOutput, StackFrameItem aStackFrameItem)
        {
            aOutput.Append(aStackFrameItem.FileName).Append(":")
                    .Append(aStackFrameItem.LineNumber);
        }

        public static void RenderMessage(StringBuilder aOutput, ConsolePlusEvent aLogEvt)
        {
            // Starts a new line before the message text.
            aOutput.AppendLine().Append(aLogEvt.RenderedMessage);
        }

        public static void RenderStackFrames(StringBuilder aOutput, ConsolePlusEvent aLogEvt, bool aShowClassAndMethodNames = true, bool aShowFileNameAndLineNumber = true)
        {
            // Each frame is preceded by a line break and a tab, with no trailing line break, and
            // an empty array appends nothing. ConsolePlusAlert calls this only when
            // LocationInformation is non-null.
            StackFrameItem[] stackFrames = aLogEvt.LocationInformation.StackFrames;

            for (int i = 0; i < stackFrames.Length; i++)
            {
                aOutput.AppendLine().Append("\t");
                RenderStackFrameItem(aOutput, stackFrames[i], aShowClassAndMethodNames, aShowFileNameAndLineNumber);
            }
        }


        public static void RenderDomain(StringBuilder aOutput, ConsolePlusEvent aLogEvt)
        {
            // Appends label, value and a trailing space; for example, a domain x gives "Domain: x
            // ".
            aOutput.Append("Domain: ").Append(aLogEvt.Domain).Append(" ");
        }

        public static void RenderUserName(StringBuilder aOutput, ConsolePlusEvent aLogEvt)
        {
            aOutput.Append("UserName: ").Append(aLogEvt.UserName).Append(" ");
        }

        public static void RenderIdentity(StringBuilder aOutput, ConsolePlusEvent aLogEvt)
        {
            aOutput.Append("Identity: ").Append(aLogEvt.Identity).Append(" ");
        }

    }
}
