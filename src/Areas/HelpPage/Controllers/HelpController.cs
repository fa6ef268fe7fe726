/*
 * Serves the help pages from the descriptions that ApiExplorer builds. Index lists every described
 * API. Api looks one up by its friendly id, compared without regard to case, and shows it with the
 * media-type samples kept in the configuration.
 */
using System;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Description;
using System.Web.Mvc;

namespace PLCCWebAPI.Areas.HelpPage.Controllers
{
    /// <summary>
    /// Lists the APIs that Web API's ApiExplorer describes, and shows one of them with its samples.
    /// </summary>
    public class HelpController : Controller
    {
        public ActionResult Index()
        {
            return View(GlobalConfiguration.Configuration.Services.GetApiExplorer().ApiDescriptions);
        }

        public ActionResult Api(string apiId)
        {
            ApiDescription apiDescription = GlobalConfiguration.Configuration.Services.GetApiExplorer().ApiDescriptions
                .FirstOrDefault(api => string.Equals(api.GetFriendlyId(), apiId, StringComparison.OrdinalIgnoreCase));
            // An id that matches no description gives a 404 rather than an empty page.
            if (apiDescription == null)
            {
                return HttpNotFound();
            }
            ViewBag.Samples = GlobalConfiguration.Configuration.GetSamplesForMediaType();
            return View(apiDescription);
        }
    }
}
