using Newtonsoft.Json;
using RestSharp;
using Realisable.JobDefinition;
using Realisable.Utils.DTO;
using Realisable.Utils;
using System;

namespace ObviNo.Connectors45.ChannelAdvisor
{
    /// <summary>
    /// ChannelAdvisor Client Object.
    /// </summary>
    public partial class Client
    {
        #region Private Fields

        /// <summary>
        /// The TransformDefinition that we are using.
        /// </summary>
        private TransformDefinition _transformDefinition;

        /// <summary>
        /// The SystemConnectorDTO.
        /// </summary>
        /// <remarks>
        /// Contains our Credentials and our System Options.
        /// </remarks>
        private SystemConnectorDTO _systemDefinition;

        #endregion

        #region Constructors

        /// <summary>
        /// Our main constructor.
        /// </summary>
        public Client(SystemConnectorDTO systemDefinition)
            : this(systemDefinition, null)
        {
        }

        /// <summary>
        /// Constructor used primarily for Testing.
        /// </summary>
        public Client(SystemConnectorDTO systemDefinition, TransformDefinition transformDefinition)
        {
            _transformDefinition = transformDefinition;
            _systemDefinition = systemDefinition;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Add credentials.
        /// </summary>
        /// <param name="client"></param>
        private void AddCredentials(RestClient client)
        {
            // Make sure the endpoint ends with '/'.
            if (!_systemDefinition.Endpoint.EndsWith("/"))
            {
                // This changes the shared SystemConnectorDTO, so the trailing slash stays on it
                // for later callers.
                _systemDefinition.Endpoint = _systemDefinition.Endpoint + "/";
            }

            // Load our System Defition plus any Defaults.
            client.BaseUrl = new Uri(_systemDefinition.Endpoint + _systemDefinition.GetOption(ConnectorOptions.OPTION_API_VERSION, ConnectorOptions.DEFAULT_API_VERSION) + "/");

            // The base URL is set before the credential check, so a client that fails the check
            // already has its URL.
            if (string.IsNullOrWhiteSpace(_systemDefinition.Username) || string.IsNullOrWhiteSpace(_systemDefinition.Password))
            {
                throw new NotSupportedException("No Authentication Credentials based on UserName or Password.");
            }

            // The username is sent as the access_token query parameter on every request; the
            // password is only checked for being present.
            client.AddDefaultParameter("access_token", _systemDefinition.Username, ParameterType.QueryString);

            // RestClient needs to be in JSON format.
            client.AddDefaultHeader("Content-Type", "application/json");

            client.AddHandler("application/json", () => new JsonNetSerializer());
        }

        private RestClient GetClient()
        {
            var retVal = new RestClient();
            AddCredentials(retVal);

            return retVal;
        }

        private static void TraceResponse<T>(IRestResponse<T> response)
        {
            var statusCode = (int) response.StatusCode;

            // Any status from 300 upward throws. A status of 0, meaning no response at all, does
            // not throw.
            if (statusCode > 0 && (statusCode >= 400 || (statusCode >= 300 && statusCode < 400)))
            {
                throw new HttpException("Error from remote server: " + response.StatusCode.ToString() +
                                        "  The server provided the following additional information: " +
                                        response.ErrorMessage + " " + response.Content);
            }
        }
        #endregion
    }
}
