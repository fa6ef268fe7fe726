/*
 * Wraps the outcome of a loan card submission in one RespStatus string.
 */
using System.Web;

namespace PLCCWebAPI.Models
{
    public class LoanCardSubmitResponse
    {
        public string RespStatus { get; set; }

    }

}
