// Namespaces that 014's files name in using directives but take no type from (pst-writer-014.md §2.3, §5.4).
namespace TORTEZA.Logger { }
namespace SysConvertItems { }
namespace TORTEZA.PSTWriter.PSTLib { }
namespace TORTEZA.SysWriterCommon { }
namespace TORTEZA.SysWriterCommon.Interfaces { }
