// Stand-in for the Unity engine: UnityEngine.Debug (messages go to standard output, errors and
// exceptions to standard error, and all of them to EngineHost.Log; errors also to EngineHost.Errors).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { EngineHost.Write(Text(message), false); }

		public static void LogWarning(object message) { EngineHost.Write(Text(message), false); }

		public static void LogError(object message) { EngineHost.Write(Text(message), true); }

		public static void LogException(Exception exception) { EngineHost.Write(exception.ToString(), true); }

		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}
	}
}
