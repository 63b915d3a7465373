using System;

/// <summary>
/// Loads the scene and plays it from standard input: one action a line, then what the screen shows.
/// </summary>
public static class Program
{
	public static void Main()
	{
		var scene = new GameScene ();
		Console.WriteLine ("actions: tap, up, down, wait SECONDS, pause, resume, home, replay, buy, ad, gift, leaderboard");
		Console.WriteLine (scene.Describe ());
		string line;
		while ((line = Console.ReadLine ()) != null) {
			if (line.Trim ().Length == 0) {
				continue;
			}
			Console.WriteLine ("> " + line.Trim ());
			if (!scene.Do (line)) {
				Console.WriteLine ("  (" + line.Trim () + ": nothing to do on this screen)");
			}
			Console.WriteLine (scene.Describe ());
		}
	}
}
