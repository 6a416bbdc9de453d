using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the start as a player would: a fresh save folder, boot to the main menu, typed commands.
/// </summary>
static class play
{
	/// <summary>
	/// Everything the start printed since the last boot.
	/// </summary>
	public static string transcript = "";

	/// <summary>
	/// Boots the start with an empty save folder (a first run).
	/// </summary>
	public static void fresh()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
		Directory.CreateDirectory(dir);
		Application.persistentDataPath = dir;
		again();
	}

	/// <summary>
	/// Boots the start again on the same save folder (the next run of the game).
	/// </summary>
	public static void again()
	{
		start.boot();
		transcript = start.state() + "\n";
	}

	/// <summary>
	/// Types the commands one after another; returns their printouts.
	/// </summary>
	public static string run(params string[] commands)
	{
		string s = "";
		foreach (string c in commands) s += "> " + c + "\n" + start.command(c) + "\n";
		transcript += s;
		return s;
	}
}
