using System;
using System.Threading;
using System.Xml.Serialization;

namespace Ralvenor.Fennedor.Drivers.SML.Data.Models
{
    /// <summary>
    /// Base of every request and response body. CommonId links a response to its request in the
    /// XML files; it is written as an attribute, so the element sequence stays as the spec has it.
    /// </summary>
    [Serializable]
    public abstract class SMLDataReqResBase : SMLDataBase
    {
        #region Fields

        private static long _LastCommonId;

        private ulong _CommonId;

        #endregion

        [XmlAttribute("commonId")]
        public ulong CommonId
        {
            get { return _CommonId; }
            set
            {
                _CommonId = value;
                this.NotifyOfPropertyChange("CommonId");
            }
        }

        /// <summary>
        /// Next id of one process-wide sequence, starting at 1.
        /// </summary>
        public static ulong GetNextCommonId()
        {
            return (ulong)Interlocked.Increment(ref _LastCommonId);
        }
    }

    /// <summary>
    /// Base of every request body.
    /// </summary>
    [Serializable]
    public abstract class SMLDataRequestBase : SMLDataReqResBase
    {
        /// <summary>
        /// Display pair naming the request type.
        /// </summary>
        public abstract NamedValue NValRequest { get; }
    }

    /// <summary>
    /// Base of the requests that carry server id and credentials; the derived classes declare the
    /// properties over these fields in their own element order.
    /// </summary>
    [Serializable]
    public abstract class SMLDataRequest : SMLDataRequestBase
    {
        protected byte[] _serverId;
        protected byte[] _username;
        protected byte[] _password;
    }

    /// <summary>
    /// Base of every response body.
    /// </summary>
    [Serializable]
    public abstract class SMLDataResponseBase : SMLDataReqResBase
    {
        /// <summary>
        /// Display pair naming the response type.
        /// </summary>
        public abstract NamedValue NValResponse { get; }
    }

    /// <summary>
    /// Base of the responses that carry a server id; the derived classes declare the property.
    /// </summary>
    [Serializable]
    public abstract class SMLDataResponse : SMLDataResponseBase
    {
        protected byte[] _serverId;
    }
}
