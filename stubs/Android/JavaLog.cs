// Stand-in helpers for the Java side of the game's Android plug-ins (the Java code is not available here): how a call is
// printed and how Java answers the C# side (UnityPlayer.UnitySendMessage).
using System.Globalization;
using System.Text;
using UnityEngine;

namespace JavaSide
{
	internal static class JavaLog
	{
		// "<prefix>: <call> <arg> <arg> ..." on one line.
		public static void Print(string prefix, string call, params object[] args)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(prefix).Append(": ").Append(call);
			foreach (object a in args) sb.Append(' ').Append(Format(a));
			Debug.Log(sb.ToString());
		}

		static string Format(object a)
		{
			if (a == null) return "null";
			if (a is bool) return (bool)a ? "true" : "false";
			if (a is byte[]) return "<" + ((byte[])a).Length + " bytes>";
			if (a is string[]) return "[" + string.Join(", ", (string[])a) + "]";
			if (a is string) return ((string)a).Replace("\r", "").Replace("\n", "\\n");
			return System.Convert.ToString(a, CultureInfo.InvariantCulture);
		}
	}
}
