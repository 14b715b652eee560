using System;
using System.IO;
using Xunit;

public class ExampleTests
{
    [Fact]
    public void TheSampleSceneRunsToItsEndShowingUnitsWalkingFightingAndDying()
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Assert.Equal(0, Program.Main(new[] { Path.Combine(AppContext.BaseDirectory, "battle.json") }));
        }
        finally
        {
            Console.SetOut(console);
        }

        string text = output.ToString();
        Assert.Contains("login: True", text);
        Assert.Contains("Stun on Tauren from Sniper", text);
        Assert.Contains(" Move ", text);
        Assert.Contains(" Attack", text);
        Assert.Contains(" Death ", text);
        Assert.Contains("--- 40.0s", text);
        Assert.EndsWith("signed out" + Environment.NewLine, text);
    }
}
