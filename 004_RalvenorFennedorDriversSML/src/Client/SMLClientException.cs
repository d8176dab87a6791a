/*
 * Defines the exceptions raised by the SML client. Both put a base text from the resources in
 * front of any detail.
 */
using System;
using Ralvenor.Fennedor.Drivers.SML.Properties;

namespace Ralvenor.Fennedor.Drivers.SML.Client
{
    [Serializable]
    public class SMLClientException : Exception
    {
        public SMLClientException()
            : base(Resources.SMLClientException_Base)
        {
            // No default implementation
        }

        /// <summary>
        /// The detail follows the base text after ": ".
        /// </summary>
        public SMLClientException(string message)
            : base(Resources.SMLClientException_Base + ": " + message)
        {
            // No default implementation
        }
    }
    [Serializable]
    public class SMLClientMemberNullException : Exception
    {
        public SMLClientMemberNullException()
            : base(Resources.SMLClientMemberNullException_Base)
        {
            // No default implementation
        }

        /// <summary>
        /// The member name is inserted into the resource format string.
        /// </summary>
        public SMLClientMemberNullException(string memberName)
            : base(string.Format(Resources.SMLClientMemberNullException_Member, memberName))
        {
            // No default implementation
        }
    }
}
