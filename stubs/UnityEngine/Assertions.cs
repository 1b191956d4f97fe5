// Stand-in for the Unity engine: the UnityEngine.Assertions namespace, which the game names but does not use.
namespace UnityEngine.Assertions
{
	internal static class AssertionsNamespace { }
}
