using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Web.Http;

namespace PLCCWebAPI.Areas.HelpPage
{
    public static class HelpPageConfigurationExtensions
    {
        private const string SamplesKey = "PLCCWebAPI.Areas.HelpPage.SamplesForMediaType";

        /// <summary>
        /// Keeps the sample that the help page shows for every action that supports this media type.
        /// </summary>
        public static void SetSampleForMediaType(this HttpConfiguration config, object sample, MediaTypeHeaderValue mediaType)
        {
            config.GetSamplesForMediaType()[mediaType] = sample;
        }

        public static IDictionary<MediaTypeHeaderValue, object> GetSamplesForMediaType(this HttpConfiguration config)
        {
            return (IDictionary<MediaTypeHeaderValue, object>)config.Properties.GetOrAdd(SamplesKey, key => new Dictionary<MediaTypeHeaderValue, object>());
        }
    }
}
