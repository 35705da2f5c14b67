using Newtonsoft.Json;

namespace WelmeVex.Platform.Center.Business
{
    /// <summary>
    /// The JSONData of a Flow API request: the API name, the certification key and the payload.
    /// </summary>
    public class CertificationData<TApiKey, TCertificationKey, TData>
    {
        [JsonProperty("API_KEY")]
        public TApiKey ApiKey { get; set; }

        [JsonProperty("CNTS_CRTC_KEY")]
        public TCertificationKey CertificationKey { get; set; }

        [JsonProperty("REQ_DATA")]
        public TData Data { get; set; }

        public CertificationData(TApiKey apiKey, TCertificationKey certificationKey, TData data)
        {
            ApiKey = apiKey;
            CertificationKey = certificationKey;
            Data = data;
        }
    }
}
