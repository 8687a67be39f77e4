using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs scenes through the host with input scripts and gives back what the run printed.</summary>
public static class Play
{
	/// <summary>Starts the host on a scene, as a new start of the game on the keyboard, and runs it to the given game time.</summary>
	public static string Run(string scene, string script, float seconds)
	{
		LorriFen.BullJhonson.GameController.Instance.isKeyBoard = true;
		return Capture(() => Program.Start(scene)) + More(script, seconds);
	}

	/// <summary>Runs on from where the last run stopped, to the given game time.</summary>
	public static string More(string script, float seconds)
	{
		return Capture(() => Program.Run(InputAction.Parse(script.Split('\n')), seconds));
	}

	/// <summary>An input script from tests/data.</summary>
	public static string Data(string name) { return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", name)); }

	/// <summary>The lines of a script up to a game time.</summary>
	public static string Upto(string script, float time)
	{
		return string.Join("\n", InputAction.Parse(script.Split('\n')).Where(a => a.time <= time).Select(a => a.time + " " + string.Join(" ", a.words)));
	}

	/// <summary>A private field of the game's own state.</summary>
	public static T Get<T>(object target, string field)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (f != null) return (T)f.GetValue(target);
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	public static string Capture(Action run)
	{
		var output = new StringWriter();
		TextWriter stdout = Console.Out, stderr = Console.Error;
		Console.SetOut(output);
		Console.SetError(output);
		try { run(); }
		finally
		{
			Console.SetOut(stdout);
			Console.SetError(stderr);
		}
		return output.ToString();
	}
}
