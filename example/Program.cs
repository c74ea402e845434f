// Entry point: loads the scene, plays the input lines read from standard input and prints, after
// each line, what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static void Main()
	{
		// Scene.Load must run before the first Play: it clears the Engine's lists and builds every
		// object that Screen later looks up by name.
		Scene.Load();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// Blank lines and lines starting with "#" are skipped without output, so an input file
			// can carry its own notes.
			if (line.Trim().Length == 0 || line.StartsWith("#"))
				continue;
			if (Play(line))
				Console.WriteLine(Screen());
			else
				Console.Error.WriteLine("can't read: " + line);
		}
	}

	/// <summary>
	/// Runs a line such as "40 Horizontal_1=1 Jump_1": a frame count, then what is held for those
	/// frames (a name alone is held at 1). False when the line can't be read.
	/// </summary>
	public static bool Play(string line)
	{
		// A null separator array splits on any whitespace, and RemoveEmptyEntries drops the empty
		// pieces that runs of spaces would leave.
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		Dictionary<string, float> held = new Dictionary<string, float>();
		// A count of 0 is accepted: no frame runs, but the line still counts as read and the
		// screen is printed again.
		if (words.Length == 0 || !int.TryParse(words[0], out int frames) || frames < 0)
			return false;
		foreach (string word in words.Skip(1))
		{
			string[] pair = word.Split('=');
			float value = 1;
			// Traced: "Horizontal_1=-0.5" holds -0.5, and "Jump_1" keeps the default 1. "A=1=2" or
			// "A=x" makes the whole line unreadable. A name given twice keeps its last value.
			if (pair.Length > 2 || pair.Length == 2 && !float.TryParse(pair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				return false;
			held[pair[0]] = value;
		}
		for (int i = 0; i < frames; i++)
			Engine.Frame(held);
		return true;
	}

	public static string Screen()
	{
		GameObject victory = GameObject.Find("VictoryScreen");
		// The line reads, for example, "t=0.02 START score 0-0 camera (0.00,0.00) | P1 ...". START
		// and VICTORY appear only while those objects are active, because GameObject.Find skips
		// inactive ones and a missing object converts to false.
		string screen = "t=" + Number((float)Engine.time)
			+ (GameObject.Find("StartScreen") ? " START" : "")
			+ (victory ? " VICTORY \"" + victory.transform.Find("Victory_Text").GetComponent<Text>().text + "\"" : "")
			+ " score " + GameObject.Find("Score_P1_UI").GetComponent<Text>().text + "-" + GameObject.Find("Score_P2_UI").GetComponent<Text>().text
			+ " camera " + Point(Camera.main.transform.position);
		for (int number = 1; number <= 2; number++)
		{
			Transform player = GameObject.Find("P" + number).transform, ui = GameObject.Find("P" + number + "_UI").transform;
			screen += " | P" + number + " " + Point(player.position)
				+ (player.GetComponent<Evmetor_NewPlatformCharacter>().IsFacingRight() ? " right" : " left")
				+ " ammo " + ui.Find("Ammo").GetComponentsInChildren<Image>().Count(i => i.enabled)
				+ " reload " + Number(ui.Find("Reloading").GetComponent<Image>().fillAmount)
				+ (player.Find("Model").gameObject.activeSelf ? "" : " dead");
		}
		screen += " | pillars " + string.Join(" ", GameObject.Find("Pillars").transform.Cast<Transform>().Select(p => Number(p.position.y)));
		Transform[] bullets = GameObject.Find("Bullet_Parent").transform.Cast<Transform>().ToArray();
		// Each bullet's position comes from the child holding the Rigidbody2D, because physics
		// moves that child and not the root under Bullet_Parent.
		return screen + " | bullets " + bullets.Length + string.Concat(bullets.Select(b => " " + Point(b.GetComponentInChildren<Rigidbody2D>().transform.position)));
	}

	/// <summary>
	/// The invariant culture keeps "." as the decimal mark on any locale. Two decimals round -3.996
	/// to "-4.00".
	/// </summary>
	static string Number(float value) => value.ToString("0.00", CultureInfo.InvariantCulture);

	static string Point(Vector3 p) => "(" + Number(p.x) + "," + Number(p.y) + ")";
}
