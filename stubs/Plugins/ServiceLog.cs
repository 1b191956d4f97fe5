// Stand-in helper shared by the service stand-ins (IAP, ads, push, analytics, share): prints each request through Host.Print and keeps it.
using System.Collections.Generic;
using UnityEngine;

/// <summary>What the stand-in services were asked in this run, in order, as printed. Emptied by Host.Reset.</summary>
public static class ServiceLog {
	static readonly List<string> lines = new List<string>();
	static bool hooked;

	public static IReadOnlyList<string> Lines => lines;

	internal static void Say(string line) {
		if (!hooked) { hooked = true; Host.Resetting += () => lines.Clear(); }
		lines.Add(line);
		Host.Print(line);
	}
}
