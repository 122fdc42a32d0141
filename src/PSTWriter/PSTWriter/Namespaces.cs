// Namespaces that the PST writer's files name in using directives but take no type from; declaring them lets those
// using lines stand as written.
namespace TORTEZA.Logger { }
namespace SysConvertItems { }
namespace TORTEZA.PSTWriter.PSTLib { }
namespace TORTEZA.SysWriterCommon { }
namespace TORTEZA.SysWriterCommon.Interfaces { }
