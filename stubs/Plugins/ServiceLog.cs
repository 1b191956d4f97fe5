// Stand-in helper shared by the service stand-ins (IAP, ads, push, analytics, share): prints each request through Host.Print.
using UnityEngine;

/// <summary>What the stand-in services are asked, printed as it happens.</summary>
internal static class ServiceLog {
	internal static void Say(string line) { Host.Print(line); }
}
