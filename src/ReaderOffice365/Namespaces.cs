// Namespaces that the reader's files import with `using` but from which they use no type.
// Declaring them lets those using lines stand as written.
namespace MessagingHelper { }
namespace Reader { }
namespace Office365MailReader { }
namespace TORTEZA.Util { }
namespace TORTEZA.Logging { }
namespace TORTEZA.ReaderCommon { }
namespace TORTEZA.SysMessageParser { }
namespace TORTEZA.EXMessageHandler { }
