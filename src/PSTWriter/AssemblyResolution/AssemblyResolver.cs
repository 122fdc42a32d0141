/*
 * Hooks a resolve handler onto the current AppDomain's AssemblyResolve event, guarded by a static
 * flag, and reduces assembly display names to their simple name.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace AssemblyResolution
{
internal partial class AssemblyResolver
{
	private static Hashtable assemblyCache = new Hashtable();

	private static bool isRegistered = false;

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void RegisterAssemblyResolver()
	{
		if (!isRegistered)
		{
			// The flag means later calls return without adding the handler a second time.
			isRegistered = true;
			AppDomain currentDomain = AppDomain.CurrentDomain;
			currentDomain.AssemblyResolve += ResolveAssembly;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static string GetSimpleName(string assemblyName)
	{
		string text = assemblyName.Trim();
		int num = text.IndexOf(',');
		if (num >= 0)
		{
			text = text.Substring(0, num);
		}
		return text;
	}
}
}
