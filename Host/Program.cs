// The start: plays the engine's part. It registers the scene builders, loads "loader" and runs 50
// frames a second until Application.Quit, printing the screen when it changes and reading one
// action a line, one a frame: TEXT clicks, LABEL=TEXT types or slides, "key NAME" presses NAME for a frame.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

static class Program
{
	static void Main()
	{
		var lines = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				lines.Add(line);
			}
		}) { IsBackground = true }.Start();

		Scenes.Register();
		Application.LoadLevel("loader");
		var clock = Stopwatch.StartNew();
		string shown = null;
		for (long frame = 1; !PlayerLoop.quit; frame++)
		{
			var pressed = new List<string>();
			if (lines.TryTake(out string line))
			{
				if (line.StartsWith("key "))
				{
					pressed.Add(line.Substring(4));
					Device.Press(line.Substring(4));
				}
				else if (line.Contains('='))
				{
					Device.Type(line.Substring(0, line.IndexOf('=')), line.Substring(line.IndexOf('=') + 1));
				}
				else if (line.Length > 0)
				{
					Device.Click(line);
				}
			}
			PlayerLoop.Step(0.02f);
			pressed.ForEach(Device.Release);
			if (Device.screen != shown)
			{
				shown = Device.screen;
				Console.WriteLine("---- screen ----\n" + shown + "\n----------------");
			}
			int wait = (int) (frame * 20 - clock.ElapsedMilliseconds);
			if (wait > 0)
			{
				Thread.Sleep(wait);
			}
		}
	}
}
