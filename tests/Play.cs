using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Host;

/// <summary>
/// A game driven through the host's commands, as a player drives it; Do returns what those commands
/// printed.
/// </summary>
public class Play
{
	public readonly StringWriter Out = new StringWriter();
	public readonly Session Session;

	public Play(int seed = 1)
	{
		Session = new Session(seed, Out);
	}

	/// <summary>Scene 1 after a click on the start button.</summary>
	public static Play Game(int seed = 1)
	{
		var play = new Play(seed);
		play.Do("click StartButton", "frames 3");
		return play;
	}

	public string Do(params string[] lines)
	{
		int start = Out.GetStringBuilder().Length;
		foreach (string line in lines) {
			Session.Execute(line);
		}
		return Out.ToString().Substring(start);
	}

	public string Screen()
	{
		return Do("screen");
	}

	/// <summary>The text a `screen` line shows for a Text element, or null when it is not shown.</summary>
	public string Text(string name)
	{
		var m = Regex.Match(Screen(), "^Text " + Regex.Escape(name) + " \"(.*)\"$", RegexOptions.Multiline);
		return m.Success ? m.Groups[1].Value : null;
	}

	public struct Seen
	{
		public string Name;
		public float X, Y, Z;
		public float ScreenX, ScreenY;
	}

	/// <summary>The scene objects `objects FILTER` lists, with world and screen positions.</summary>
	public List<Seen> Objects(string filter)
	{
		var list = new List<Seen>();
		var pattern = new Regex(@"^(.*) world=\(([-\d.]+), ([-\d.]+), ([-\d.]+)\) screen=\(([-\d.]+), ([-\d.]+)\)", RegexOptions.Multiline);
		foreach (Match m in pattern.Matches(Do("objects " + filter))) {
			list.Add(new Seen {
				Name = m.Groups[1].Value,
				X = F(m.Groups[2].Value), Y = F(m.Groups[3].Value), Z = F(m.Groups[4].Value),
				ScreenX = F(m.Groups[5].Value), ScreenY = F(m.Groups[6].Value)
			});
		}
		return list;
	}

	public string LeftClick(float x, float y)
	{
		return Do(Mouse(x, y), "down 0", "up 0");
	}

	public string RightClick(float x, float y)
	{
		return Do(Mouse(x, y), "down 1", "up 1");
	}

	public static string Mouse(float x, float y)
	{
		return "mouse " + x.ToString(CultureInfo.InvariantCulture) + " " + y.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>Opens the debug console, types the command and submits it.</summary>
	public string Console(string command)
	{
		return Do("key BackQuote", "type ConsoleInput " + command, "key Return", "key BackQuote", "frames 2");
	}

	static float F(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}
}
