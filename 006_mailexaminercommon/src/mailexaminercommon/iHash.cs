using System.Security.Cryptography;

namespace TORTEZA.MailExaminerCommon
{
       public enum enum_hash
        {
           md5,
           SHA1,
           SHA256
        };
}
