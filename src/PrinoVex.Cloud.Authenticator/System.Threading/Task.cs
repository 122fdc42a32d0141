/*
 * Stores a delegate that produces an MSAL AuthenticationResult, which is supplied once through the
 * constructor.
 */
using System;
using System.Threading.Tasks;

namespace System.Threading
{
    class Task
    {
        private Func<Microsoft.Identity.Client.AuthenticationResult> m_funcResult;

        public Task(Func<Microsoft.Identity.Client.AuthenticationResult> p_funcResult)
        {
            // The delegate is kept without being invoked, and a null argument is not rejected.
            this.m_funcResult = p_funcResult;
        }
    }
}
