using System;
using System.IO;
using Xunit;

/// <summary>The start: the Player builds the first scene, logs through log4net and stops by itself.</summary>
public class PlayerTests
{
    [Fact]
    public void PlayerStartsLogsAndEndsByItself()
    {
        string data = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        int code;
        try { code = Program.Main(new[] { "--frames", "5", "--data", data }); }
        finally { Console.SetOut(console); }

        Assert.Equal(0, code);
        Assert.Contains("Player: the first scene is built; running frames.", output.ToString());
        Assert.Contains("Player: stopped after 5 frames.", output.ToString());
        Assert.Contains("IglooCoreInit: END: Runtime iGloo Dependencies Initializations", output.ToString());
    }
}
