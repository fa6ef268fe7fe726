using System.Net.Http.Headers;
using System.Web;
using System.Web.Http;
using System.Xml.XPath;

namespace PLCCWebAPI.Areas.HelpPage
{
    /// <summary>
    /// Use this class to customize the Help Page.
    /// For example you can set a custom <see cref="System.Web.Http.Description.IDocumentationProvider"/> to supply the documentation
    /// or you can provide the samples for the requests/responses.
    /// </summary>
    public static class HelpPageConfig
    {
        /// <summary>
        /// Runs from HelpPageAreaRegistration.RegisterArea, so these samples take effect only once
        /// the HelpPage area is registered. Further samples or a documentation provider for config
        /// belong here.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This is a composition class.")]
        public static void Register(HttpConfiguration config)
        {
            //// Extend the following to use a preset object directly as the sample for all actions that support a media
            //// type, regardless of the body parameter or return type. The lines below avoid display of binary content.
            //// The BsonMediaTypeFormatter (if available) is not used to serialize the TextSample object.
            config.SetSampleForMediaType(
                new TextSample("Binary JSON content. See http://bsonspec.org for details."),
                new MediaTypeHeaderValue("application/bson"));
        }
    }
}
