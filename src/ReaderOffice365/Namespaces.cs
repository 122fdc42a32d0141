// Namespaces that 013's files import with `using` but from which they use no type (reader-013.md 3.3 item 3,
// section 7 item 1). Declaring them lets those using lines stand as written.
namespace MessagingHelper { }
namespace Reader { }
namespace Office365MailReader { }
namespace TORTEZA.Util { }
namespace TORTEZA.Logging { }
namespace TORTEZA.ReaderCommon { }
namespace TORTEZA.SysMessageParser { }
namespace TORTEZA.EXMessageHandler { }
