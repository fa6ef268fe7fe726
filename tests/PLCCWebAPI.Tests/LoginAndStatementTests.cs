/*
 * Exercises the OTP login, key fact statement and help page endpoints end to end over HTTP,
 * posting JSON bodies through Api.Post and reading JSON nodes back. The OTP tests follow a
 * two-step flow: SendOTP returns an otpId, the test reads the message delivered for that id
 * through Api.Message (mobile number, p1 to p3 parameters and the OTP itself), then posts the OTP
 * back to the matching validate endpoint. Success is errorFlag "N", and failure is "Y" with an
 * errorDesc text. Customers such as party 100001 and their emails must already exist.
 */
using System.Text;
using System.Text.Json.Nodes;
using Xunit;

namespace PLCCWebAPI.Tests;

public class OtpLoginTests
{
    [Fact]
    public async Task SendOtp_WithMobileAndBirthDate_DeliversAnOtp_ThatValidates()
    {
        // The birth date is sent day-month-year, separated by dashes.
        JsonNode sent = await Api.Post("api/SendOTP", new { mobileNo = "9876543210", dob = "05-03-1990" });
        Assert.Equal("N", (string)sent["errorFlag"]);
        JsonNode message = Api.Message((string)sent["otpId"]);
        Assert.Equal("9876543210", (string)message["mobile_no"]);

        // The same date is sent here with slashes and still validates, so both separators must
        // identify the same customer.
        JsonNode validated = await Api.Post("api/ValidateOTP", new { mobileNo = "9876543210", dob = "05/03/1990", otpId = (string)sent["otpId"], otp = (string)message["otp"] });

        Assert.Equal("N", (string)validated["errorFlag"]);
        Assert.Equal("100001", (string)validated["partyID"]);
        Assert.Equal("asha.rao@example.com", (string)validated["emailId"]);
    }

    [Fact]
    public async Task SendOtp_WithMobileAndPartyId_DeliversAnOtp()
    {
        // A party ID replaces the birth date as the second identifier, and the send response
        // already carries the matched customer's email.
        JsonNode sent = await Api.Post("api/SendOTP", new { mobileNo = "9123456780", partyID = "100002" });

        Assert.Equal("N", (string)sent["errorFlag"]);
        Assert.Equal("vikram.shah@example.com", (string)sent["emailId"]);
        Assert.Equal("100002", (string)Api.Message((string)sent["otpId"])["p1"]);
    }

    [Fact]
    public async Task SendOtp_ForACustomerBornBefore1950_DeliversAnOtp()
    {
        // A 1948 birth date checks that years before 1950 still resolve to a customer, here
        // 100003.
        JsonNode sent = await Api.Post("api/SendOTP", new { mobileNo = "9988776655", dob = "21-06-1948" });

        Assert.Equal("N", (string)sent["errorFlag"]);
        Assert.Equal("100003", (string)Api.Message((string)sent["otpId"])["p1"]);
    }

    [Fact]
    public async Task SendOtp_WithABirthDateInAnotherShape_ReportsAnError()
    {
        // Year-first order is refused with the generic failure text rather than a message about
        // the format.
        JsonNode sent = await Api.Post("api/SendOTP", new { mobileNo = "9876543210", dob = "1990-03-05" });

        Assert.Equal("Y", (string)sent["errorFlag"]);
        Assert.Equal("There is some issue, please try after sometime", (string)sent["errorDesc"]);
    }

    [Fact]
    public async Task SendOtp_ForAnUnknownCustomer_SendsNoMessage()
    {
        JsonNode sent = await Api.Post("api/SendOTP", new { mobileNo = "9000000001", dob = "01-01-2000" });

        Assert.Equal("Y", (string)sent["errorFlag"]);
        Assert.Equal("Dear Customer, we are unable to locate the details for the inputs provided by you. Please check the details entered.", (string)sent["errorDesc"]);
        // The outbox is searched by mobile number to prove that nothing was queued when no
        // customer matched.
        Assert.DoesNotContain(Api.Outbox(), m => (string)m["mobile_no"] == "9000000001");
    }

    [Fact]
    public async Task ValidateOtp_WithAWrongOtp_IsRefused()
    {
        JsonNode sent = await Api.Post("api/SendOTP", new { mobileNo = "9876543210", partyID = "100001" });
        // The wrong OTP can never equal the real one: if the delivered OTP is 000000 the test
        // sends 111111, otherwise it sends 000000.
        string wrong = (string)Api.Message((string)sent["otpId"])["otp"] == "000000" ? "111111" : "000000";

        JsonNode validated = await Api.Post("api/ValidateOTP", new { mobileNo = "9876543210", partyID = "100001", otpId = (string)sent["otpId"], otp = wrong });

        Assert.Equal("Y", (string)validated["errorFlag"]);
        Assert.Equal("Incorrect OTP entered. Please enter correct OTP.", (string)validated["errorDesc"]);
    }

    [Fact]
    public async Task NonObneVioOtp_CarriesTheLoanDetails_AndValidatesOnlyTheRightOtp()
    {
        // The loan amount, bank name and account travel in message parameters p1, p2 and p3.
        JsonNode sent = await Api.Post("api/SendOTPNonObneVio", new { mobileNo = "9123456780", Loanamount = "75000", Bankname = "HDFC Bank", Account = "50100012345678" });
        Assert.Equal("N", (string)sent["errorFlag"]);
        JsonNode message = Api.Message((string)sent["otpId"]);
        // p1 is trimmed before comparing, so padding around the amount is tolerated.
        Assert.Equal("75000", ((string)message["p1"]).Trim());
        Assert.Equal("HDFC Bank", (string)message["p2"]);
        Assert.Equal("50100012345678", (string)message["p3"]);

        string otp = (string)message["otp"];
        // The wrong attempt comes first on the same otpId, so a failed attempt must not invalidate
        // the OTP for the later correct one.
        JsonNode wrong = await Api.Post("api/ValidateOTPNonObneVio", new { mobileNo = "9123456780", otpId = (string)sent["otpId"], otp = otp == "000000" ? "111111" : "000000" });
        JsonNode right = await Api.Post("api/ValidateOTPNonObneVio", new { mobileNo = "9123456780", otpId = (string)sent["otpId"], otp });

        Assert.Equal("Y", (string)wrong["errorFlag"]);
        Assert.Equal("Incorrect OTP entered. Please enter correct OTP.", (string)wrong["errorDesc"]);
        Assert.Equal("N", (string)right["errorFlag"]);
    }
}

public class KeyFactStatementTests
{
    [Fact]
    public async Task Statement_IsAPdfThatStatesTheLoanFigures()
    {
        // The figures are posted as strings, and the EMI is supplied rather than computed by the
        // service.
        JsonNode result = await Api.Post("api/getKeyFactorStatement", new
        {
            crnNumber = "100001", loanAmount = "120000", processingFees = "2400", tenureInMonths = "24", emi = "5761.61", annualInterestRatePercentage = "14",
        });

        Assert.Equal("N", (string)result["errorFlag"]);
        // pdfInfo is base64, and decoding it as ASCII only works for these checks if the figures
        // appear as plain "name: value" text inside the PDF.
        string pdf = Encoding.ASCII.GetString(Convert.FromBase64String((string)result["pdfInfo"]));
        Assert.StartsWith("%PDF-", pdf);
        Assert.Contains("loanAmount: 120000", pdf);
        Assert.Contains("emi: 5761.61", pdf);
    }
}

public class HelpPageTests
{
    [Fact]
    public async Task Index_ListsTheApis()
    {
        // The help index lists each route with its verb, and GET api/Values is matched ignoring
        // case.
        string page = await Api.Client.GetStringAsync("Help");

        Assert.Contains("POST api/SendOTP", page);
        Assert.Contains("GET api/Values", page, StringComparison.OrdinalIgnoreCase);
        // Detail links replace the slashes of the route with dashes, as in POST-api-SendOTP.
        Assert.Contains("href=\"/Help/Api/POST-api-SendOTP\"", page);
    }

    [Fact]
    public async Task Api_ShowsTheBodyTypeAndTheBsonSample()
    {
        // The detail page names the request body model and includes a BSON sample shown as
        // placeholder text.
        string page = await Api.Client.GetStringAsync("Help/Api/POST-api-SendOTP");

        Assert.Contains("PLCCWebAPI.Models.LoginReq", page);
        Assert.Contains("application/bson", page);
        Assert.Contains("Binary JSON content. See http://bsonspec.org for details.", page);
    }
}
