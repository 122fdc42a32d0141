// Namespaces that MessageClass.cs names in using directives without using anything from them
// (Aspose.Email.Mail of an older Aspose.Email, MailExaminerCommon); declared here so the directives resolve.
namespace Aspose.Email.Mail
{
}

namespace MailExaminerCommon
{
}
