// The example host's entry: loads the logo scene as a phone does, then plays the actions read from
// standard input (one a line, the README's commands) and prints what the player sees and hears.
// Optional argument: the PlayerPrefs file.
using System;

public static class Program
{
	public static void Main(string[] args)
	{
		Host.Start(args.Length > 0 ? args[0] : null);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string output = Host.Run(line);
			if (output.Length > 0) Console.WriteLine(output);
		}
		Host.Quit();
	}
}
