using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs scenes through the host with input scripts and gives back what the run printed.</summary>
public static class Play
{
	/// <summary>Starts the host on a scene and runs it to the given game time.</summary>
	public static string Run(string scene, string script, float seconds)
	{
		return Capture(() => { Program.Start(scene); Program.Run(InputAction.Parse(script.Split('\n')), seconds); });
	}

	/// <summary>Runs on from where the last run stopped, to the given game time.</summary>
	public static string More(string script, float seconds)
	{
		return Capture(() => Program.Run(InputAction.Parse(script.Split('\n')), seconds));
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
