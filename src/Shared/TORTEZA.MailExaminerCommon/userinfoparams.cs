/*
 * Holds a user's ID, password, token path, site URL and an impersonation flag; every string starts
 * null and the flag starts false.
 */
using Microsoft.Exchange.WebServices.Data;

namespace TORTEZA.MailExaminerCommon
{
    public class UserInfoParams
    {
        public string UserID;
        public string UserPwd;
        public string TokenPath;
        public string SiteUrl;
        public bool IsImpersonationUsed;
        public UserInfoParams()
        {
            UserID = null;
            UserPwd = null;
            TokenPath = null;
            SiteUrl = null;
            IsImpersonationUsed = false;
        }
    }
}
