/*
 * An MVC controller that declares no actions of its own.
 */
using PLCCWebAPI.Models;
using PLCCWebAPI.Services;
using Newtonsoft.Json;
using System.Web.Mvc;


namespace PLCCWebAPI.Controllers
{
    public class HomeController : Controller
    {
       
    }
}
