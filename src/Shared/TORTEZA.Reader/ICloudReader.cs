/*
 * Declares the contract for a reader that pulls mail, calendar and contact data from a cloud
 * account. Callers subscribe to the events typed by the delegates here, then start or resume a
 * download with a DownloadParams value. Results, per-item failures, network failures and mailbox
 * completion arrive through those events rather than as return values. Outcome codes live in an
 * enum where many names share a small set of numeric values.
 */
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using TORTEZA.MailExaminerCommon;


namespace TORTEZA.Reader.Reader2.ICloudReader
{
	#region Events

	public delegate void DocumentFound( TORTEZA.SysMessagingItems.DocumentItem p_objDocItem );
	public delegate void Documentdownload( string p_tmpDocPath,string p_UserName,string p_OrigFileName );
	public delegate void DocumentFailure( string p_UserName, string p_DocName, string p_Reason );
	public delegate void MailboxCompletion(ClsMailboxCompletion p_MailboxComplParams);
	public delegate void ItemDownloadError( POCParam f_objPOCParam, string reason );
	public delegate void SetLastErrorCode( int p_errorCode );	
	public delegate void CalendarEntry(object p_objCalendar, string p_strCalendarName,string p_Username);
	public delegate void ContactEntry(string p_strFileName,string p_strUserName, DataTable p_objContactDataTable);
    public delegate void NetworkFailure(string p_uerName,string p_ErrorMess);
	#endregion

    #region enum ErrorCode_Messages

    /// <summary>
    /// Only seven distinct values exist here (0 to 6), and every other name is an alias of one of
    /// them. For example, ERR_NONE and ERR_UNKNOWN both equal 0 and cannot be told apart at
    /// runtime. A switch may not list two aliases of one value, and ToString on an aliased value
    /// may return any of its names.
    /// </summary>
    public enum ErrorCode_Messages
    {
        Other = 0,
        NetworkNorAvaliable = 1,
        DownloadCompleted = 2,
        NetConnectionDisconnected = 3,
        LoginFailed = 4,
		DownloadingStopExplicitly= 5,
		ERR_NONE = Other, ERR_UNKNOWN = Other, UnKnownError = Other, ERR_NET_NOT_CONNECTED = NetworkNorAvaliable, ERR_CONNECT_NET_NOT_AVAILABLE = NetworkNorAvaliable, NetworkNotAvailable = NetworkNorAvaliable,
		SUCCESS = DownloadCompleted, SUCCESS_MAILBOX_READ_COMPLETE = DownloadCompleted, ConnectSuccessfully = DownloadCompleted, ERR_SERVERCONNECTION = NetConnectionDisconnected, ERR_MB_READ_TIMEOUT = NetConnectionDisconnected, NetworkDisconnected = NetConnectionDisconnected, MESSAGE_EMAILDOWNLOADINGFAILED = NetConnectionDisconnected,
		ERR_LOGIN_FAILED = LoginFailed, ERR_INVALID_UNAM_PASS = LoginFailed, InvalidCredential = LoginFailed, MESSAGE_WRONGCREDENTIAL = LoginFailed, ERR_USER_STOP = DownloadingStopExplicitly, ProcessCancelByUser = DownloadingStopExplicitly, SUCCESS_USER_NO_DATA = 6
    }

    #endregion

	public interface ICloudReader : TORTEZA.Reader.Reader2.IReader2
    {
        #region events

        event DocumentFound eventDocumentFound;
        event Documentdownload eveDocumentdownload;
        event DocumentFailure eventDocumentFailure;
		event MailboxCompletion eventMailboxCompletion;
		event ItemDownloadError eventItemDownloadError;
		event SetLastErrorCode eveSetLastErrorCode;
		event CalendarEntry eveCalendarEntry;
		event ContactEntry eveContactEntry;
        event NetworkFailure eveNetworkFailure;		
        
        #endregion
		
		bool StartDownloadingMails(MailExaminerCommon.DownloadParams p_oDownloadParams);
		TORTEZA.SysMessagingItems.Mail GetMail(MailExaminerCommon.DownloadParams p_oDownloadParams, string MailId );
        bool Resume();
       
		/// <summary>
		/// The int code and the out message come back together, and the language requires ErrorMsg
		/// to be assigned whenever the method returns normally.
		/// </summary>
		int GetLastErrorCode( out string ErrorMsg );
		void DeleteServerMails();		
		bool StopProcess(ClsStopProcessParams p_StopProcessParams);		
		void Reset(ClsStopProcessParams p_StopProcessParams);		
		ArrayList GetSkippedMailList();		
		void LOGOUT();
        void SetDemoDownloadCount(int p_Count);
	}
}
