/*
 * Builds the text shown for a failed on-boarding call: it picks a resource message from the HTTP
 * status and error code the base exception reports, then appends the base exception's additional
 * message.
 */
using TeltaTro.MelsaNex.RensaVio.Properties;
using System;
using System.Net;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace TeltaTro.MelsaNex.RensaVio
{
    [Serializable]
    public class LiApiOnBoardException : LiApiException
    {

        public LiApiOnBoardException(WebException innerException) : base(innerException)
        {
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        protected LiApiOnBoardException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public override string Message
        {
            get
            {

                var message = Resources.LiApi_OnBoard_Failed_Message;
                // With no status code, the generic failure message is kept.
                if(StatusCode.HasValue)
                {
                    switch(StatusCode.Value)
                    {
                        // A BadRequest without that error code keeps the generic failure message.
                        case HttpStatusCode.BadRequest:

                            // Check if the user is already onboarded if an on-boarding request was already sent and processed successfully
                            if(ContainsErrorCode("SAAS-ERR-510"))
                            {
                                message = Resources.LiApi_OnBoard_Already_Exists_Message;
                            }
                            break;

                        case HttpStatusCode.ServiceUnavailable:
                            message = Resources.LiApi_OnBoard_Unavailable_Message;
                            break;
                    }
                }

                // TrimEnd strips trailing CR and LF characters, so an empty additional message
                // leaves just the chosen message with no dangling line break.
                return string.Format("{0}{1}{2}", message, Environment.NewLine, _additionalMessage).TrimEnd(Environment.NewLine.ToCharArray());
            }
        }
    }
}
