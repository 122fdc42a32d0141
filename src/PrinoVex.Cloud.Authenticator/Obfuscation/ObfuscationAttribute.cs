/*
 * Declares an attribute with four settings that can be placed many times on assemblies, types,
 * members and parameters, and that is not passed on to derived types.
 */
using System;
using System.Runtime.CompilerServices;

[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Delegate | AttributeTargets.Enum | AttributeTargets.Event |
                AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
                AttributeTargets.Struct, AllowMultiple = true, Inherited = false)]
public sealed class ObfuscationAttribute : Attribute
{
    private bool m_applyToMembers;
    private bool m_exclude;
    private string m_feature;
    private bool m_strip;

    /// <summary>
    /// Defaults: ApplyToMembers, Exclude and the strip flag start true, and Feature starts as
    /// "all"; named arguments in an attribute usage replace them.
    /// </summary>
    public ObfuscationAttribute()
    {
        this.m_applyToMembers = true;
        this.m_exclude = true;
        this.m_feature = "all";
        this.m_strip = true;
    }

    public bool ApplyToMembers
    {
        // NoInlining on every accessor keeps each get and set as a separate method call in
        // compiled code.
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return this.m_applyToMembers; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set { this.m_applyToMembers = value; }
    }

    public bool Exclude
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return this.m_exclude; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set { this.m_exclude = value; }
    }

    public string Feature
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return this.m_feature; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set { this.m_feature = value; }
    }

    public bool StripAfterObfuscation
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return this.m_strip; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set { this.m_strip = value; }
    }
}
