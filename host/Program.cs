using System;

namespace Pop.Host
{
	/// <summary>
	/// dotnet run --project host [Scene]: starts the game at the scene (Splash by default) and reads
	/// commands from standard input: wait SECONDS, tap NAME, drag X,Y X,Y ..., key NAME, show, quit.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			Game.Start(args.Length > 0 ? args[0] : "Splash");
			string line;
			while ((line = Console.In.ReadLine()) != null)
			{
				if (!Game.Execute(line, Console.Out))
					break;
			}
			Game.server.Dispose();
			return 0;
		}
	}
}
