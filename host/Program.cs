using System;
using System.IO;
using UnityEngine.StandIn;

namespace GameHost
{
	// dotnet run --project host [commands-file]: starts the game from its loader scene and reads the player's commands
	public static class Program
	{
		public static int Main(string[] args)
		{
			TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
			Scene.Start();
			if (!Scene.RunUntilReady())
				Console.WriteLine("the game did not reach its first panel");
			Commands cmds = new Commands(Console.Out);
			cmds.Run("show");
			string line;
			while (!Loop.quit && (line = input.ReadLine()) != null)
			{
				if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
					continue;
				Console.WriteLine("> " + line);
				if (!cmds.Run(line))
					break;
			}
			return 0;
		}
	}
}
