// Stand-in for the Unity engine (not Unity itself): UnityException, which the game catches (the stand-in never throws it).
using System;

namespace UnityEngine
{
	public class UnityException : Exception { }
}
