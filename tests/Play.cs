// Runs the game the way the host does: the scene from example/, a fresh save, typed commands; keeps what it prints.
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class Play
{
	public readonly string Prefs;
	readonly StringBuilder log = new StringBuilder();

	/// <summary>Builds the scene on the given save file, or on a new empty one.</summary>
	public Play(string prefs = null)
	{
		Prefs = prefs ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
		Host.Print = line => log.AppendLine(line);
		GameScene.Build(Prefs);
	}

	/// <summary>Starts a game: the loading screen, the start popup and its button, the ad screens.</summary>
	public static Play Started(string prefs = null)
	{
		return new Play(prefs).Do("wait 2.5", "click MainManager PlayGameAfterClickStart", "wait 3.5");
	}

	/// <summary>Typed lines, as the host reads them.</summary>
	public Play Do(params string[] lines)
	{
		foreach (string line in lines)
			Program.Command(line);
		return this;
	}

	/// <summary>Everything printed so far.</summary>
	public string Log { get { return log.ToString(); } }

	/// <summary>What the host's show command prints now.</summary>
	public string Show()
	{
		int mark = log.Length;
		Program.Command("show");
		return log.ToString(mark, log.Length - mark);
	}

	public static Player Player { get { return Player.instance; } }
	public static MainManager Main { get { return MainManager.instance; } }

	public static bool Open(string popup) { return GameScene.UiRoot.transform.Find(popup).gameObject.activeSelf; }
}
