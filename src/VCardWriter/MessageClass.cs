using System.Xml.Schema;

using log4net;




namespace TORTEZA.VcardWriter
{
    /// <summary>
    /// Holds one logger shared across this assembly through an internal static field.
    /// </summary>
    class MessageClass
    {
       
        //  Class variable  that stores the logger object that creates the Log file .
        static internal ILog m_ObjLogger = LogManager.GetLogger("");

       
    }

  
}
