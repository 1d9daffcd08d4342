using System;
using System.IO;
using Xunit;

// The engine's state is static (Time, the drawing record, PlayerPrefs, the stand-ins' fields).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestConsole
{
    // What the action printed.
    public static string Output(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
