/*
 * LiApiException subtype that GetUserInfo throws for a missing email or empty user data, so
 * callers can catch those cases separately. Its constructors forward to the base, which still
 * picks up an inner WebException's response.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace TeltaTro.MelsaNex.RensaVio
{
    [Serializable]
    public class LiApiUserInfoException : LiApiException
    {
        public LiApiUserInfoException(Exception innerException) : this(innerException?.Message, innerException) { }

        public LiApiUserInfoException(string message, Exception innerException = null) : base(message, innerException) { }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        protected LiApiUserInfoException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
