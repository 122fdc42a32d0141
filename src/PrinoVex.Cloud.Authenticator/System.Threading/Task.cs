using System;
using System.Threading.Tasks;

namespace System.Threading
{
    class Task
    {
        private Func<Microsoft.Identity.Client.AuthenticationResult> p;

        public Task(Func<Microsoft.Identity.Client.AuthenticationResult> p)
        {
            this.p = p;
        }
    }
}
