/*
 * Holds the live and staging server settings, which share the same defaults, for Json.NET opt-in
 * and Unity serialization.
 */
namespace Teldator.Config
{
    [System.Serializable]
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class BackendConfig
    {
        [Newtonsoft.Json.JsonProperty, UnityEngine.SerializeField]
        private ServerConfig liveConfig = new ServerConfig("http://game-server.example", 80, "ws://localhost", 0);

        [Newtonsoft.Json.JsonProperty, UnityEngine.SerializeField]
        private ServerConfig stagingConfig = new ServerConfig("http://game-server.example", 80, "ws://localhost", 0);

        public ServerConfig LiveConfig => this.liveConfig;

        public ServerConfig StagingConfig => this.stagingConfig;
    }
}
