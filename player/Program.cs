// The start: `dotnet run --project player -- [SCENE] [--android] [--data DIR]` loads SCENE (by
// default the first, the loader) and reads one command a line from standard input.
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		string scene = null;
		bool android = false;
		string data = Path.Combine(Path.GetTempPath(), "game-player-data");
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--android") android = true;
			else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
			else scene = args[i];
		}
		Player player = new Player(Console.WriteLine);
		player.Setup(data, android);
		player.Start(scene);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (Console.IsInputRedirected) Console.WriteLine("> " + line);
			if (!player.Run(line)) break;
		}
		return 0;
	}
}
