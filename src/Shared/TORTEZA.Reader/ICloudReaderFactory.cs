/*
 * Abstract factory extending IReaderFactory2 whose single member builds an ICloudReader from
 * creation parameters and a key.
 */
namespace TORTEZA.Reader.Reader2.ICloudReader
{
	public abstract class ICloudReaderFactory : IReaderFactory2
	{
	    #region ICloudReaderFactory Members
		public abstract ICloudReader		CreateInstance( MailExaminerCommon.CreateCloudParams p_objCreateInstanceParams, string p_strkey );
	    #endregion
	}
}
