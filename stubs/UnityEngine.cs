// Stand-in for the Unity engine, the host of the actions: only Debug.Log, which writes to
// standard output.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Writes the message as one line to standard output.
		/// </summary>
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}
}
