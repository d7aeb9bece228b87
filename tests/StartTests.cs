using System;
using System.IO;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void TheSplashStartsTheTitleWhoseKeysWalkAndReturnLoadsTheFakeSportWithItsMusic()
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            Program.Run(new StringReader("t\n{Space}\nh\n{Backspace}\n{Return}\n"));
        }
        finally
        {
            Console.SetOut(console);
        }

        var lines = output.ToString();
        Assert.Contains("The game loads scene 1: 0 Title (music: title)\n", lines);
        Assert.Contains("The player stands on T\nThe player stands on Space\nThe player stands on H\nThe player stands on =\n", lines);
        Assert.Contains("The player is off the keyboard\n", lines);
        Assert.EndsWith("The game loads scene 2: 3 fake sport (music: sport)\n", lines);
    }
}
