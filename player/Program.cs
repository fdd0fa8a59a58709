// The start: does Unity's part for the game (Session) and reads the player's commands from standard
// input, one a line, until `quit`, the end of the input or the game's own Application.Quit.
using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		var session = new Session();
		session.Start();
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null) session.Do(line);
	}
}
