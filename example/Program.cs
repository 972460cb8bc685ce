using System;
using System.IO;
using UnityEngine;

// The start: builds the scenes, loads the title and runs the host lines from FILE or standard input.
public static class Program {
	public static void Main (string[] args) {
		Scenes.Register ();
		Host.LoadScene (0);
		TextReader reader = args.Length > 0 ? new StreamReader (args[0]) : Console.In;
		string line;
		while ((line = reader.ReadLine ()) != null) {
			Commands.Run (line);
		}
	}
}
