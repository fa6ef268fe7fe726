/*
 * A generic result: boolean ResFlag, error code and description, message, and isDown kept as a
 * string.
 */
using System.Web;

namespace PLCCWebAPI.Models
{
    public class Response
    {
        public bool ResFlag { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorDescr { get; set; }
        public string ResMsg { get; set; }
        public string isDown { get; set; }
    }
}
