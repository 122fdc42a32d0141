/*
 * Creates a vCardWriter for the path in the creation parameters; if construction throws, the
 * message and stack trace are logged and null is returned instead of rethrowing.
 */
using TORTEZA.Writer;
using TORTEZA.Writer.SysMessagingItems;
using TORTEZA.Writer.SysWriterCommon;
using System;


namespace TORTEZA.VcardWriter
{
    class vCardWriterFactory : IWriterFactory
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {
            string strMethodName = "CreateInstance";
            vCardWriter objVcardWriter = null;

            try
            {
                // Only p_strPath is read from the parameters.
                objVcardWriter = new vCardWriter(p_objCreateParam.p_strPath);
            }
            catch (Exception ex)
            {
                MessageClass.m_ObjLogger.Error("vCardWriterFactory->" + strMethodName + " :: " + ex.Message);
                MessageClass.m_ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                // This clears only the local reference, not the caller's object.
                p_objCreateParam = null;
            }

            // Null means construction failed, so callers must check it.
            return objVcardWriter;
        }
    }
}
