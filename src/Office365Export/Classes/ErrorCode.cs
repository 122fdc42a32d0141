using TORTEZA.Reader.Reader2.ICloudReader;

namespace Office365Export.Model
{
    /// <summary>
    /// What the reader's GetLastErrorCode returns after a scan, under the names AppManager compares
    /// (the values are the reader's ErrorCode_Messages). EXCEPTION is the reader's "download completed".
    /// </summary>
    internal enum ErrorCode
    {
        EXCEPTION = ErrorCode_Messages.DownloadCompleted,
        NETWORKERROR = ErrorCode_Messages.NetworkNorAvaliable,
        ERRORFOLDERITEM = ErrorCode_Messages.NetConnectionDisconnected,
        FOLDERERROR = ErrorCode_Messages.Other,
        WRONGCORE = ErrorCode_Messages.LoginFailed,
        STOPPED = ErrorCode_Messages.DownloadingStopExplicitly
    }
}
