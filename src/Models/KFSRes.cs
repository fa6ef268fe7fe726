/*
 * Holds a KFS result: pdfInfo plus error flag, code and description, all strings.
 */
using System.Web;

namespace PLCCWebAPI.Models
{
    public class KFSRes
    {
        public string pdfInfo { get; set; }
        public string errorFlag { get; set; }
        public string errorDesc { get; set; }
        public string errorCode { get; set; }
    }
}
