/*
 * Holds one server's connection settings: its address, description, account id and password,
 * request and read timeouts, and a coordinate-order override flag. The constructor parses the
 * address string into a Uri, and the other values are stored as given.
 */
using System;
using static TeltaTro.MelsaNex.MiWFS.WfsRequest;

namespace TeltaTro.MelsaNex.MiTileServer
{
    public class ServerInfo
    {
        public ServerInfo(string server, string serverDescription, string accountId, string accountPassword, int requestTimeOut, int readTimeOut, bool bOverrideCoordinateOrder = false)
        {
            try
            {
                // A null string throws ArgumentNullException and malformed text throws
                // UriFormatException; both are rethrown as WfsRequestException with the original
                // as the inner exception.
                ServerUri = new Uri(server);
            }
            catch (ArgumentNullException ex)
            {
                throw new WfsRequestException(ex.Message, ex);
            }
            catch (UriFormatException ex)
            {
                throw new WfsRequestException(ex.Message, ex);
            }
            catch (Exception)
            {
            }
            ServerDescription = serverDescription;
            AccountId = accountId;
            AccountPassword = accountPassword;
            // Timeouts are not range-checked here.
            RequestTimeOut = requestTimeOut;
            ReadTimeOut = readTimeOut;
            OverrideCoordinateOrder = bOverrideCoordinateOrder;
        }

        /// <summary>
        /// This is the only property with a public setter, so callers can point the server at
        /// another address after construction.
        /// </summary>
        public Uri ServerUri { get; set; }

        public string AccountId { get; private set; }

        public string AccountPassword { get; private set; }

        public string ServerDescription { get; private set; }

        public int RequestTimeOut { get; private set; }

        public int ReadTimeOut { get; private set; }

        public bool OverrideCoordinateOrder {get; private set; }
    }
}
