// The start: a console program that plays the engine's part. It registers the scenes and the
// prefabs, loads the first scene, feeds the input script and runs the frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public const float FrameStep = 1f / 60;

	public static int Main(string[] args)
	{
		string scene = "Launch_Screen", inputFile = null, watch = null;
		float seconds = -1;
		var rest = new List<string>();
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--seconds") seconds = float.Parse(args[++i], CultureInfo.InvariantCulture);
			else if (args[i] == "--watch") watch = args[++i];
			else rest.Add(args[i]);
		}
		if (rest.Count > 0) scene = rest[0];
		if (rest.Count > 1) inputFile = rest[1];
		List<InputAction> script = InputAction.Parse(inputFile == null ? new string[0] : File.ReadAllLines(inputFile));
		Start(scene);
		Run(script, seconds >= 0 ? seconds : (script.Count == 0 ? 0 : script.Max(a => a.time)) + 2, watch);
		return 0;
	}

	/// <summary>Starts the engine anew on a scene, with every scene and prefab registered.</summary>
	public static void Start(string scene)
	{
		Scene.Reset(FrameStep);
		Scenes.Register();
		Scene.Load(scene);
	}

	/// <summary>Runs the frames from the present game time until the given one, applying each input action of that stretch on its frame.</summary>
	public static void Run(List<InputAction> script, float seconds, string watch = null)
	{
		int next = 0, watched = (int)Time.time;
		var actions = script.Where(a => a.time > Time.time - FrameStep / 2).OrderBy(a => a.time).ToList();
		while (Time.time + FrameStep / 2 < seconds)
		{
			while (next < actions.Count && actions[next].time <= Time.time + FrameStep / 2) actions[next++].Apply();
			Scene.Step();
			if (watch != null && Time.time >= watched + 1 - FrameStep / 2)
			{
				watched++;
				GameObject g = GameObject.Find(watch);
				Debug.Log("watch " + watch + " " + (g == null ? "(none)" : g.transform.position.ToString()));
			}
		}
	}
}

/// <summary>One line of an input script: "TIME key|button NAME down|up", "TIME axis NAME VALUE", "TIME mouse N down|up", "TIME send OBJECT METHOD [ARG]".</summary>
public class InputAction
{
	public float time;
	public string[] words;

	public static List<InputAction> Parse(IEnumerable<string> lines)
	{
		var actions = new List<InputAction>();
		foreach (string raw in lines)
		{
			string line = raw.Split('#')[0].Trim();
			if (line.Length == 0) continue;
			string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			actions.Add(new InputAction { time = float.Parse(words[0], CultureInfo.InvariantCulture), words = words.Skip(1).ToArray() });
		}
		return actions;
	}

	public void Apply()
	{
		switch (words[0])
		{
			case "key":
			case "button":
			case "mouse":
				Input.Set(words[0] + " " + words[1], words[2] == "down");
				break;
			case "axis":
				Input.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
				break;
			case "send":
				GameObject target = GameObject.Find(words[1]);
				if (target == null) Debug.LogError("send: no object " + words[1]);
				else target.SendMessage(words[2], words.Length > 3 ? words[3] : null);
				break;
			default:
				throw new FormatException("Unknown input action: " + string.Join(" ", words));
		}
	}
}
