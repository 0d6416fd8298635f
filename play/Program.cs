using System;
using System.IO;

/// <summary>
/// The console player: `play [SCENE] [SCRIPT]` starts at SCENE (default Splash) and runs the input
/// commands of SCRIPT, or of standard input, until they end or the game quits.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "Splash";
        string saveFolder = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
        if (string.IsNullOrEmpty(saveFolder))
        {
            saveFolder = Path.Combine(AppContext.BaseDirectory, "saves");
        }
        Directory.CreateDirectory(saveFolder);

        if (args.Length > 1 && !File.Exists(args[1]))
        {
            Console.Error.WriteLine("no such script: " + args[1]);
            return 1;
        }

        Host.Start(scene, saveFolder);
        if (args.Length > 1)
        {
            using (StreamReader reader = new StreamReader(args[1]))
            {
                Host.Run(reader);
            }
        }
        else
        {
            Host.Run(Console.In);
        }
        return 0;
    }
}
