/*
 * At start-up, registers the MVC areas, such as the help page, and then the Web API routes.
 */
using System.Web;
using System.Web.Http;
using System.Web.Mvc;

namespace PLCCWebAPI
{
    public class WebApiApplication : HttpApplication
    {
        protected void Application_Start()
        {
            AreaRegistration.RegisterAllAreas();
            GlobalConfiguration.Configure(WebApiConfig.Register);
        }
    }
}
