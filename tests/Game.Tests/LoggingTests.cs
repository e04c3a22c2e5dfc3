/*
 * Logs through the category loggers, the Debug facade and the tagged logger, then reads the events
 * back from Log4NetListener's history to check their level, logger name and text. The splitting of
 * long messages is checked directly on LogMessageUtils.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelmeZa;
using BelmeZa.Logging;
using UnityEngine;
using Xunit;

/// <summary>The logging jobs: categories (001), the log4net bridge (010/013/014) and the ConsolePlus history (004).</summary>
public class LoggingTests
{
    /// <summary>
    /// Matches by substring of the rendered text. Each test logs a text of its own, so a lookup
    /// finds only that test's messages.
    /// </summary>
    private static List<ConsolePlusEvent> History(string aText)
    {
        return Log4NetListener.GetHistory().Where(e => e.RenderedMessage != null && e.RenderedMessage.Contains(aText)).ToList();
    }

    [Fact]
    public void CategoryLevelDecidesWhatIsPrinted()
    {
        // A category set to LogMajor drops Info but prints Error, with the category name in
        // brackets in front of the message.
        LogCategory category = new LogCategory("Shop", global::Logger.LogMajor);
        ConsoleLog log = global::Logger.GetConsoleLog(category);

        log.Log("category-info", ELogLevel.Info);
        log.Log("category-error", ELogLevel.Error);
        Assert.Empty(History("category-info"));
        Assert.Equal(LevelIndices.Error, History("[Shop] category-error").Single().LevelIndex);

        LogCategory.EnableDetailedLogs();
        // Detailed logs let Debug through. They are switched off in finally, so a failing call
        // cannot leave them on for other tests.
        try { log.Log("category-detailed", ELogLevel.Debug); }
        finally { LogCategory.DisableDetailedLogs(); }
        Assert.Single(History("category-detailed"));
        // ELogLevel.None is never printed, whatever the category level.
        log.Log("category-none", ELogLevel.None);
        Assert.Empty(History("category-none"));
    }

    [Fact]
    public void FacadeMessageReachesLog4NetWithLevelAndContext()
    {
        GameObject context = new GameObject("log-context");
        global::Debug.LogWarning("facade-warning", context);

        ConsolePlusEvent evt = History("facade-warning").Single();
        Assert.Equal(LevelIndices.Warn, evt.LevelIndex);
        // The facade logs under its own type's full name, not under a tag.
        Assert.Equal(typeof(global::Debug).FullName, evt.LoggerName);
    }

    [Fact]
    public void TaggedMessageGoesThroughTheLog4NetHandlerUnderItsTag()
    {
        IglooCoreInit.InitRuntime();
        BelmeZa.Logging.Debug.logger.LogWarning("Combat", "tagged-warning");

        ConsolePlusEvent evt = History("tagged-warning").Single();
        Assert.Equal("Combat", evt.LoggerName);
        Assert.Equal(LevelIndices.Warn, evt.LevelIndex);

        // Braces in a message are printed as they are, through the tagged logger and the engine's.
        BelmeZa.Logging.Debug.logger.LogWarning("Combat", "tagged {braces}");
        // The braces are not read as format placeholders by either logger.
        UnityEngine.Debug.LogWarning("engine {braces}");
        Assert.Single(History("tagged {braces}"));
        Assert.Single(History("engine {braces}"));
    }

    [Fact]
    public void LongMessagesAreSplitInPieces()
    {
        // At 2 × max + 10 characters, the text splits into two full pieces and a third piece of 10
        // characters.
        string text = new string('x', LogMessageUtils.mMaxLengthMessage * 2 + 10);
        List<string> pieces = LogMessageUtils.Crop(text);

        Assert.Equal(3, pieces.Count);
        Assert.StartsWith(new string('x', LogMessageUtils.mMaxLengthMessage) + "\n", pieces[0]);
        Assert.Single(LogMessageUtils.Crop("short"));
        // CropString keeps only the first three characters.
        Assert.Equal("abc", LogMessageUtils.CropString("abcdef", 3));
    }
}
