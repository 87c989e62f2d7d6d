using TeltaTro.MelsaNex.RensaVio.Properties;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
#pragma warning disable CS0618 // Type or member is obsolete
namespace TeltaTro.MelsaNex.RensaVio
{
    /// <summary>
    /// Raised when the service rejects the supplied credentials. Callers can catch it separately
    /// from other LiApiException failures, for example to ask for a new API key.
    /// </summary>
    [Serializable]
    public class LiApiBadCredentialsException : LiApiException
    {
        /// <summary>
        /// Initializes a new instance of LiApiBadCredentialsException.
        /// </summary>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public LiApiBadCredentialsException(Exception innerException)
            : this(innerException != null ? innerException.Message : null, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of LiApiBadCredentialsException.
        /// </summary>
        /// <param name="message">A message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public LiApiBadCredentialsException(string message, Exception innerException=null)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of LiApiBadCredentialsException with serialized exception data.
        /// </summary>
        /// <param name="info">The object that holds the serialized object data.</param>
        /// <param name="context">The contextual information about the source or destination.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        protected LiApiBadCredentialsException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
