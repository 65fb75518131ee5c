/*
 * Holds the endpoints for one environment: a game server URL and port, and a chat server URL and
 * port. All four values are set only through the constructor and exposed read-only.
 */
namespace Teldator.Config
{
    [System.Serializable]
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class ServerConfig
    {
        [Newtonsoft.Json.JsonProperty, UnityEngine.SerializeField]
        private string serverUrl;

        [Newtonsoft.Json.JsonProperty, UnityEngine.SerializeField]
        private int serverPort;

        [Newtonsoft.Json.JsonProperty, UnityEngine.SerializeField]
        private string chatServerUrl;

        [Newtonsoft.Json.JsonProperty, UnityEngine.SerializeField]
        private int chatServerPort;

        /// <summary>
        /// There is no parameterless constructor, so Json.NET matches these parameter names to the
        /// JSON keys.
        /// </summary>
        public ServerConfig(string serverUrl, int serverPort, string chatServerUrl, int chatServerPort)
        {
            this.serverUrl = serverUrl;
            this.serverPort = serverPort;
            this.chatServerUrl = chatServerUrl;
            this.chatServerPort = chatServerPort;
        }

        public string ServerUrl
            => this.serverUrl;

        public int ServerPort
            => this.serverPort;

        public string ChatServerUrl
            => this.chatServerUrl;

        public int ChatServerPort
            => this.chatServerPort;
    }
}
