/*
 * Runs once before RedemptionWriter is first used, creating the shared m_objLogFile exception
 * logger with a fixed name.
 */
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Logger;

using TORTEZA.PSTWriter;

namespace PSTWriter {
#pragma warning disable 618, 612
    public partial class RedemptionWriter : PSTWriter {
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static RedemptionWriter() {
            Bootstrap.RuntimeTrigger.TriggerInit();
            m_objLogFile = new ExceptionLogger("LuceneSearchEngine");
        }
    }
}
