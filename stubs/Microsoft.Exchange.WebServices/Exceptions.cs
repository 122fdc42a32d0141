// Stand-in for the EWS Managed API (Microsoft.Exchange.WebServices) over the local mailbox store: the exception
// types the callers catch, thrown by the stand-in where the Office 365 service would fail.
using System;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum ServiceError
    {
        NoError,
        ErrorAccessDenied,
        ErrorFolderNotFound,
        ErrorImpersonateUserDenied,
        ErrorInvalidIdMalformed,
        ErrorItemNotFound,
        ErrorNonExistentMailbox,
        ErrorServerBusy,
    }

    public partial class ServiceLocalException : Exception
    {
        public ServiceLocalException() { }
        public ServiceLocalException(string message) : base(message) { }
        public ServiceLocalException(string message, Exception innerException) : base(message, innerException) { }
    }

    public partial class AutodiscoverLocalException : ServiceLocalException
    {
        public AutodiscoverLocalException() { }
        public AutodiscoverLocalException(string message) : base(message) { }
        public AutodiscoverLocalException(string message, Exception innerException) : base(message, innerException) { }
    }

    public partial class ServiceVersionException : ServiceLocalException
    {
        public ServiceVersionException() { }
        public ServiceVersionException(string message) : base(message) { }
        public ServiceVersionException(string message, Exception innerException) : base(message, innerException) { }
    }

    public partial class PropertyException : ServiceLocalException
    {
        public PropertyException() { }
        public PropertyException(string message, string name) : base(message) { Name = name; }
        public string Name { get; private set; }
    }

    public partial class ServiceObjectPropertyException : PropertyException
    {
        public ServiceObjectPropertyException() { }
        public ServiceObjectPropertyException(string message, PropertyDefinitionBase propertyDefinition)
            : base(message, propertyDefinition == null ? null : propertyDefinition.GetPrintableName())
        {
            PropertyDefinition = propertyDefinition;
        }
        public PropertyDefinitionBase PropertyDefinition { get; private set; }
    }

    public partial class ServiceRemoteException : Exception
    {
        public ServiceRemoteException() { }
        public ServiceRemoteException(string message) : base(message) { }
        public ServiceRemoteException(string message, Exception innerException) : base(message, innerException) { }
    }

    public partial class ServiceRequestException : ServiceRemoteException
    {
        public ServiceRequestException() { }
        public ServiceRequestException(string message) : base(message) { }
        public ServiceRequestException(string message, Exception innerException) : base(message, innerException) { }
    }

    public partial class ServiceResponseException : ServiceRemoteException
    {
        /// <summary>
        /// The stub builds this exception from an error code and a message, while the EWS API
        /// builds it from the service response it received.
        /// </summary>
        public ServiceResponseException(ServiceError errorCode, string message)
            : base(message)
        {
            ErrorCode = errorCode;
        }

        public ServiceError ErrorCode { get; private set; }
    }

    public partial class ServerBusyException : ServiceResponseException
    {
        public ServerBusyException(string message, int backOffMilliseconds)
            : base(ServiceError.ErrorServerBusy, message)
        {
            BackOffMilliseconds = backOffMilliseconds;
        }

        public int BackOffMilliseconds { get; private set; }
    }
}
