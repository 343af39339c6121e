// Stand-in for the maker's framework package GALREVAN.Framework.ServiceClient: the settings and
// the base class that a service client is built on.
using System.Net.Http;

namespace GALREVAN.Framework.ServiceClient.Configs
{
    public class BaseServiceSettings
    {
        public string? ServiceBaseUrl { get; set; }
        public string? APIKey { get; set; }
        public string? BasicAuthKey { get; set; }
        public string? PublicKey { get; set; }
    }
}

namespace GALREVAN.Framework.ServiceClient
{
    public abstract class BaseServiceClient
    {
        public HttpClient Client { get; } = new HttpClient();

        protected BaseServiceClient(Configs.BaseServiceSettings settings) { }
    }
}
