/*
 * Calls a remote car brand HTTP service to list brands, look one up by id or code, and create,
 * update or delete one, and wraps each JSON reply in the framework's response envelopes. Every
 * public method resolves the settings for the given application id, builds the full URL from their
 * ServiceBaseUrl, and rewrites the default headers on Client before it sends the request. Those
 * headers sit on Client itself, so each call replaces the values left there by the previous call.
 */
using Microsoft.AspNetCore.Mvc;
using GALREVAN.Dictionary.CarBrands.Apis.Models;
using GALREVAN.Framework.Common.Responses;
using GALREVAN.Framework.ServiceClient;
using GALREVAN.Framework.Configuration;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using GALREVAN.Framework.ServiceClient.Configs;
using System.Threading.Tasks;

namespace GALREVAN.Dictionary.CarBrands.Client
{
    public class CarBrandsServiceClient : BaseServiceClient, ICarBrandsServiceClient
    {
        /// <summary>
        /// Source of per-application settings, which GetCarBrandSettings looks up by application
        /// id.
        /// </summary>
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Fallback settings, used when no per-application entry is found.
        /// </summary>
        private readonly CarBrandServiceSettings _settings;
        /// <summary>
        /// Path appended to ServiceBaseUrl; the id and by-code routes extend it.
        /// </summary>
        private string baseUrl = "/v1/car-brand";

        public CarBrandsServiceClient(IConfiguration configuration, CarBrandServiceSettings settings) : base(settings)
        {
            _configuration = configuration;
            _settings = settings;
        }

        /// <summary>
        /// With page 2 and size 50 the URL becomes ServiceBaseUrl +
        /// "/v1/car-brand?page=2&amp;size=50", and the defaults give page=1&amp;size=20. The values
        /// are written as given, with no range check here.
        /// </summary>
        public async Task<ResponsePagination<CarBrandResponseModel>?> GetCarBrands(Guid applicationId, [FromQuery] int page = 1, [FromQuery] int size = 20)
        {
            var url = BuildUrl(applicationId, baseUrl);
            url += $"?page={page}&size={size}";
            // Runs before the request so that the headers carry this application's id and
            // credentials.
            BuildHttpClient(applicationId);

            var response = await Client.GetAsync(url);
            var content = await response.Content.ReadAsStringAsync();
            var responsePagination = JsonConvert.DeserializeObject<ResponsePagination<CarBrandResponseModel>>(content);

            // Null is returned both when the body does not deserialize into an envelope and when
            // the envelope's Data is null.
            if (responsePagination == null || responsePagination.Data == null)
                return null;

            return responsePagination;
        }

        public async Task<ResponseObject<CarBrandResponseModel>?> FindCarBrand(Guid applicationId, Guid carBrandId)
        {
            // Id route: ServiceBaseUrl + "/v1/car-brand/{carBrandId}", with the Guid in its
            // default hyphenated form.
            var url = BuildUrl(applicationId, $"{baseUrl}/{carBrandId}");
            BuildHttpClient(applicationId);

            var response = await Client.GetAsync(url);
            var content = await response.Content.ReadAsStringAsync();
            var responseObject = JsonConvert.DeserializeObject<ResponseObject<CarBrandResponseModel>>(content);

            if (responseObject == null || responseObject.Data == null)
                return null;

            return responseObject;
        }

        public async Task<ResponseObject<CarBrandResponseModel>?> FindCarBrand(Guid applicationId, string carBrandCode)
        {
            // Code lookups use the by-code segment, so code ABC gives ServiceBaseUrl +
            // "/v1/car-brand/by-code/ABC"; the code goes into the path unchanged.
            var url = BuildUrl(applicationId, $"{baseUrl}/by-code/{carBrandCode}");
            BuildHttpClient(applicationId);

            var response = await Client.GetAsync(url);
            var content = await response.Content.ReadAsStringAsync();
            var responseObject = JsonConvert.DeserializeObject<ResponseObject<CarBrandResponseModel>>(content);

            if (responseObject == null || responseObject.Data == null)
                return null;

            return responseObject;
        }

        public async Task<ResponseObject<CarBrandResponseModel>?> CreateCarBrand(Guid applicationId, CarBrandRequestModel model)
        {
            var url = BuildUrl(applicationId, baseUrl);
            BuildHttpClient(applicationId);

            // The model is sent as a UTF-8 JSON body with content type application/json.
            var content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
            var response = await Client.PostAsync(url, content);
            var json = await response.Content.ReadAsStringAsync();
            var responseObject = JsonConvert.DeserializeObject<ResponseObject<CarBrandResponseModel>>(json);

            if (responseObject == null || responseObject.Data == null)
                return null;

            return responseObject;
        }

        public async Task<ResponseObject<CarBrandResponseModel>?> UpdateCarBrand(Guid applicationId, Guid carBrandId, CarBrandRequestModel model)
        {
            var url = BuildUrl(applicationId, $"{baseUrl}/{carBrandId}");
            BuildHttpClient(applicationId);

            var content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
            // PUT goes to the same id route that FindCarBrand and DeleteCarBrand use.
            var response = await Client.PutAsync(url, content);
            var json = await response.Content.ReadAsStringAsync();
            var responseObject = JsonConvert.DeserializeObject<ResponseObject<CarBrandResponseModel>>(json);

            if (responseObject == null || responseObject.Data == null)
                return null;

            return responseObject;
        }

        public async Task<ResponseObject<CarBrandResponseModel>?> DeleteCarBrand(Guid applicationId, Guid carBrandId)
        {
            var url = BuildUrl(applicationId, $"{baseUrl}/{carBrandId}");
            BuildHttpClient(applicationId);

            var response = await Client.DeleteAsync(url);
            var json = await response.Content.ReadAsStringAsync();
            // The delete reply is parsed as a single car brand envelope, so a reply without Data
            // yields null.
            var responseObject = JsonConvert.DeserializeObject<ResponseObject<CarBrandResponseModel>>(json);

            if (responseObject == null || responseObject.Data == null)
                return null;

            return responseObject;
        }

        /// <summary>
        /// Resets the per-application headers on Client. It resolves the settings again, separately
        /// from BuildUrl.
        /// </summary>
        protected virtual void BuildHttpClient(Guid applicationId)
        {

            CarBrandServiceSettings settings = GetCarBrandSettings(applicationId);

            // Remove comes before Add so there is only one X-ApplicationId value, because adding
            // to a default header that already exists appends another value.
            Client.DefaultRequestHeaders.Remove("X-ApplicationId");
            Client.DefaultRequestHeaders.Add("X-ApplicationId", applicationId.ToString());

            // Both auth headers are cleared first, so credentials from an earlier application
            // don't carry over, and no auth header is sent when no key is configured.
            Client.DefaultRequestHeaders.Remove("Authorization");
            Client.DefaultRequestHeaders.Remove("X-PublicKey");

            // By priority (APIKey, BasicAuthKey, PublicKey)
            if (!string.IsNullOrEmpty(settings.APIKey))
                Client.DefaultRequestHeaders.Add("Authorization", settings.APIKey);
            else if (!string.IsNullOrEmpty(settings.BasicAuthKey))
                Client.DefaultRequestHeaders.Add("Authorization", settings.BasicAuthKey);
            else if (!string.IsNullOrEmpty(settings.PublicKey))
            {
                // A public key is sent twice: as is in X-PublicKey and with a Bearer prefix in
                // Authorization. By contrast, APIKey and BasicAuthKey go into Authorization
                // exactly as stored, with no prefix.
                Client.DefaultRequestHeaders.Add("X-PublicKey", settings.PublicKey);

                Client.DefaultRequestHeaders.Add("Authorization", "Bearer " + settings.PublicKey);
            }
        }

        /// <summary>
        /// The two parts are joined with no separator added, so a trailing slash on ServiceBaseUrl
        /// would put "//" in the URL.
        /// </summary>
        protected virtual string BuildUrl(Guid applicationId, string url)
        {
            var settings = GetCarBrandSettings(applicationId);
            return settings.ServiceBaseUrl + url;
        }

        protected virtual CarBrandServiceSettings GetCarBrandSettings(Guid applicationId)
        {
            // The application id's string form is the key for a per-application settings entry; a
            // null result falls back to the injected _settings.
            var serviceConfig = _configuration.GetSetting<CarBrandServiceSettings>(applicationId.ToString());
            if (serviceConfig == null)
                return _settings;
            return serviceConfig;
        }
    }
}
