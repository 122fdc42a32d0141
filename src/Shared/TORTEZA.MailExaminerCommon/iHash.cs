/*
 * Names three hash algorithms; the last two members are aliases reusing the md5 and SHA1 values.
 */
using System.Security.Cryptography;

namespace TORTEZA.MailExaminerCommon
{
       public enum enum_hash
        {
           md5,
           SHA1,
           SHA256,
           enum_hash_MD5 = md5, enum_hash_SHA = SHA1
        };
}
