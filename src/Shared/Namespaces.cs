// Namespaces that built files only name in a using directive (no type of them is used).
// A namespace exists in an assembly only through a type, so each holds one empty internal class.

namespace TORTEZA.Writer.SysMessagingItems
{
    /// <summary>
    /// Kept empty on purpose; deleting it removes the namespace from the assembly and the using
    /// directives stop compiling.
    /// </summary>
    internal static class NamespaceAnchor { }
}

namespace TORTEZA.Reader.MailReaderCommon
{
    internal static class NamespaceAnchor { }
}

namespace TORTEZA.Reader._Commons
{
    internal static class NamespaceAnchor { }
}
