using System;

/// <summary>
/// The start: builds what a scene would hold for the job named on the command line, does the
/// engine's part (Host) on the input given, and prints what the components did.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string[] input = args.Length > 0 ? args[1..] : new string[0];
        switch (args.Length > 0 ? args[0] : "")
        {
            case "coplights": CopLightsJob.Run(input); return 0;
            case "crossfade": CrossfadeJob.Run(input); return 0;
            case "car": CarJob.Run(input); return 0;
            case "enginesim": EngineSimJob.Run(input); return 0;
            case "ads": AdsJob.Run(input); return 0;
            case "gpgs": GpgsJob.Run(input); return 0;
        }
        Console.WriteLine("usage: coplights <seconds> <pattern>... | crossfade <throttle> <seconds>");
        Console.WriteLine("       car <throttle|auto> <seconds> [drawing.svg] | enginesim <throttle|auto> <seconds> [drawing.svg]");
        Console.WriteLine("       ads adcolony|vungle <ads to show> | gpgs <action>...");
        return 1;
    }
}
