// Namespaces that the program's files import (Common.cs, WriterManager.cs, AppManager.cs) but that
// hold nothing the program uses; they are declared here, empty, so that those using directives compile.
namespace Organisation { }
namespace TORTEZA.MailExaminerDetails { }
namespace TORTEZA.MailExaminer.Common { }
namespace TORTEZA.MailExaminer.Model { }
namespace TORTEZA.PersonalAccountReader.MailItems { }
namespace TORTEZA.TASKREADER.TaskReader { }
namespace TORTEZA.CALENDARREADER.CalendarReader { }
namespace TORTEZA.NOTEREADER.NoteReader { }
namespace TORTEZA.CONTACTREADER.ContactReader { }
namespace TORTEZA.JOURNALREADER.JournalReader { }
namespace TORTEZA.DISTLISTREADER.DistListReader { }
namespace TORTEZA.ADExchangeHelper { }
namespace TORTEZA.KernelOffice365 { }
namespace TORTEZA.BlackBerryMessengerReader.BlackBerry { }
namespace Office365Adapter { }
namespace DotNetBarInternalWorker { }
namespace MailExaminer.ViewSetting { }
namespace MailExaminer.Model { }
namespace TORTEZA.OFFICE365READER.Office365MailReader { }
namespace TORTEZA.READERMANAGER.ReaderManager { }
namespace TORTEZA.WRITERMAANGER.WriterManager { }
