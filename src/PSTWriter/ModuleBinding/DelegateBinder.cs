/*
 * Fills a type's static delegate fields with delegates bound to methods found by metadata token,
 * using the assembly's manifest module cached by the static constructor.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace ModuleBinding
{
internal class DelegateBinder
{
	internal static Module manifestModule;

	internal delegate void ObjectAction(object o);

	[MethodImpl(MethodImplOptions.NoInlining)]
	public DelegateBinder()
	{
		Bootstrap.RuntimeTrigger.TriggerInit();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	static DelegateBinder()
	{
		Bootstrap.RuntimeTrigger.TriggerInit();
		manifestModule = typeof(DelegateBinder).Assembly.ManifestModule;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void BindDelegateFields(int typemdt)
	{
		// Adding 0x2000000 turns a TypeDef row number into a full token, e.g. row 5 becomes
		// 0x02000005; this type is also the delegate type created below.
		Type type = manifestModule.ResolveType(0x2000000 + typemdt);
		FieldInfo[] fields = type.GetFields();
		foreach (FieldInfo fieldInfo in fields)
		{
			// A field token is table 0x04, so adding 0x6000000 yields a MemberRef token (table
			// 0x0A) with the field's row; it must resolve to a method.
			MethodInfo method = (MethodInfo)manifestModule.ResolveMethod(fieldInfo.MetadataToken + 0x6000000);
			// SetValue gets a null target, so every public field must be static.
			fieldInfo.SetValue(null, Delegate.CreateDelegate(type, method));
		}
	}
}
}
