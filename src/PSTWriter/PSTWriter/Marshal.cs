namespace PSTWriter
{
    /// <summary>
    /// Marshal.ReleaseComObject for the writer: releases only real COM objects. Under Mono (and with the Redemption
    /// stand-in) the objects are managed ones, for which System.Runtime.InteropServices.Marshal.ReleaseComObject
    /// throws and would turn every saved item into a failure. The calls in namespace PSTWriter bind to this class.
    /// </summary>
    internal static class Marshal
    {
        public static int ReleaseComObject(object o)
        {
            return (o != null && System.Runtime.InteropServices.Marshal.IsComObject(o)) ? System.Runtime.InteropServices.Marshal.ReleaseComObject(o) : 0;
        }
    }
}
