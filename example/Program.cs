// The start: builds the scenes and runs the frames as the engine's player would. Each input line is
// `NAME VALUE` (sets an input) or `wait SECONDS` (runs frames of 1/60 s, then prints the scene).
using System;
using System.Globalization;
using UnityEngine;

Scenes.Load("Intro");
for (string line; (line = Console.ReadLine()?.Trim()) != null;)
{
	int cut = line.LastIndexOf(' ');
	if (cut < 0 || !float.TryParse(line.Substring(cut + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
	{
		Console.WriteLine("expected NAME VALUE or wait SECONDS: " + line);
		continue;
	}
	string name = line.Substring(0, cut);
	if (name != "wait")
	{
		Engine.SetInput(name, value);
		continue;
	}
	for (int i = 0; i < Math.Round(value * 60); i++)
		Engine.Frame(1 / 60f);
	Console.WriteLine($"t={Engine.time:F2}");
	foreach (GameObject go in Engine.Objects)
		Console.WriteLine($"  {go.name} {go.transform.position} {string.Join(" ", Engine.Playing(go))}");
}
