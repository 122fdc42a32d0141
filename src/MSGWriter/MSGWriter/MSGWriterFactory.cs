/*
 * Chooses which MSG writer implementation to build from the requested writer subtype. A TYPE_MSG
 * or TYPE_NONE request stores WRITE_FROM_ASPOSE in the static MessageClass.m_objWrite_Msg_As and
 * creates MSGManagerForAspose. Any other subtype stores WRITE_FROM_MAILB and creates MSGManager.
 * Both writers get the requested path. Because the mode is kept in static state, the value left
 * there comes from the latest CreateInstance call.
 */
using System;
using TORTEZA.Writer;
using System.Security.Permissions;
using TORTEZA.Writer.SysWriterCommon;
using MSGWriter;

namespace MSGWriter
{
    internal class MSGWriterFactory : IWriterFactory
    {
        public MSGWriterFactory()
        {
        }

        public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {
            string strMethodName = "CreateInstance";
            MSGWriter objMSGWriter = null;
            try
            {

                
                if ((p_objCreateParam.objWriterSubTypes == WriterSubTypes.TYPE_MSG) || (p_objCreateParam.objWriterSubTypes == WriterSubTypes.TYPE_NONE))
                {
                    MessageClass.ObjLogger.Error(" In Aspose writer");
                    MessageClass.m_objWrite_Msg_As = MessageClass.WRITE_MSG_FROM.WRITE_FROM_ASPOSE;
                    objMSGWriter = new MSGManagerForAspose(p_objCreateParam.p_strPath);
                }
                else
				{
                    MessageClass.m_objWrite_Msg_As = MessageClass.WRITE_MSG_FROM.WRITE_FROM_MAILB;
                    objMSGWriter = new MSGManager(p_objCreateParam.p_strPath);
                }              
            }
            catch (Exception ex)
            {
                // Construction failures, including a null parameter object, are logged with their
                // stack trace, and the method returns null instead of throwing, so callers must
                // check for null.
                MessageClass.ObjLogger.Error("MSGWriterFactory->" + strMethodName + " :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                p_objCreateParam = null;
            }
            return objMSGWriter;
        }
       
    }
}
