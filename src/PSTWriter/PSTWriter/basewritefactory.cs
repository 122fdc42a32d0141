/*
 * Builds the writer used for export. CreateInstance always constructs a RedemptionWriter from the
 * mode, path and size limit in the given parameters. If construction throws, it logs the exception
 * through the shared static logger and returns null instead of propagating it, so callers must
 * check for null.
 */
using System;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Logger;

namespace PSTWriter
{
    public class PSTWriterFactory : IWriterFactory
    {
        public static ExceptionLogger m_objLogFile = new ExceptionLogger("PSTWriter");
        public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {
            string strMethodName = "CreateInstance";
            PSTWriter objPSTWriter = null;
            try
            {
                objPSTWriter = new RedemptionWriter(p_objCreateParam.objMode, p_objCreateParam.p_strPath, p_objCreateParam.SizeLimit);

            }
            catch (Exception ex)
            { 
                   m_objLogFile.LogError("PSTWriterFactory", strMethodName, " Exception :" + ex);
            }
            finally
            {
                p_objCreateParam = null;
            }
            return objPSTWriter;
        }
    }
}
