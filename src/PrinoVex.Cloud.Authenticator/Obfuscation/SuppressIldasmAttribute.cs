/*
 * Declares an empty sealed marker attribute in the System.Runtime.CompilerServices namespace; it
 * carries no data, and its constructor is marked NoInlining.
 */
using System;
using System.Runtime.CompilerServices;

namespace System.Runtime.CompilerServices
{
    public sealed class SuppressIldasmAttribute : Attribute
    {
        #region Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SuppressIldasmAttribute()
        {
        }
        #endregion
    }
}
