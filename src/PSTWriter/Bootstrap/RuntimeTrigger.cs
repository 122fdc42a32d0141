/*
 * Provides an empty, non-inlined static hook that other types call during construction.
 */
using System.Runtime.CompilerServices;

namespace Bootstrap {
internal class RuntimeTrigger {
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void TriggerInit() {
	}

	private static bool initialized;
}
}
