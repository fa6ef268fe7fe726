/*
 * Checks the values controller, captcha generation and auth log endpoints over HTTP, and for
 * captcha and auth log also counts rows in the plcc_cc database through Api.Count to confirm that
 * each call was recorded. The captcha and auth log tests call their endpoint twice to show that
 * the generated text or password changes on every call.
 */
using System.Net;
using System.Text.Json.Nodes;
using Xunit;

namespace PLCCWebAPI.Tests;

public class ValuesTests
{
    [Fact]
    public async Task Get_AnswersAsTheControllerSays()
    {
        // The responses are compared as exact JSON text: an array for the collection and a quoted
        // string for a single id.
        Assert.Equal("[\"value1\",\"value2\"]", await Api.Client.GetStringAsync("api/values"));
        Assert.Equal("\"value\"", await Api.Client.GetStringAsync("api/values/5"));
    }

    [Fact]
    public async Task PostPutDelete_WithNoBody_Succeed()
    {
        // Every verb is sent with an empty body and must answer 204 No Content.
        Assert.Equal(HttpStatusCode.NoContent, (await Api.Client.PostAsync("api/values", new ByteArrayContent([]))).StatusCode);
        Assert.Equal(HttpStatusCode.NoContent, (await Api.Client.PutAsync("api/values/5", new ByteArrayContent([]))).StatusCode);
        Assert.Equal(HttpStatusCode.NoContent, (await Api.Client.DeleteAsync("api/values/5")).StatusCode);
    }
}

public class CaptchaTests
{
    [Fact]
    public async Task Captcha_IsARandomTextDrawnIntoAPng_AndIsAudited()
    {
        JsonNode first = await Api.Post("api/getCaptchadetails", new { });
        JsonNode second = await Api.Post("api/getCaptchadetails", new { });

        Assert.True((bool)first["resFlag"]);
        byte[] image = Convert.FromBase64String((string)first["captchaImg"]);
        // These four bytes are the start of the PNG signature.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, image.Take(4));
        Assert.False(string.IsNullOrWhiteSpace((string)first["captchaText"]));
        Assert.NotEqual((string)first["captchaText"], (string)second["captchaText"]);
        // The LIKE pattern matches the response serialized as JSON, so the audit row must hold the
        // captcha text as "captchaText":"<text>", and exactly one such row per call is expected.
        Assert.Equal(1, await Api.Count("plcc_cc", "select count(*) from PLCC_AUDIT_LOG where METHOD_NAME = 'Captcha' and MESSAGE like @value",
            "%\"captchaText\":\"" + (string)first["captchaText"] + "\"%"));
    }
}

public class AuthLogTests
{
    [Fact]
    public async Task AuthLog_IsStoredAndReturnedWithANewPassword()
    {
        var request = new { mobileNo = "9876543210", partyId = "100001", dateOfBirth = "05-03-1990", emailId = "asha.rao@example.com", channelId = "NET", userIP = "10.0.0.1" };
        JsonNode first = await Api.Post("api/getAuthLogDetails", request);
        JsonNode second = await Api.Post("api/getAuthLogDetails", request);

        Assert.True((bool)first["isResult"]);
        Assert.True((bool)first["isActive"]);
        Assert.Equal("asha.rao@example.com", (string)first["emailId"]);
        Assert.Equal("100001", (string)first["partyId"]);
        Assert.Equal("05-03-1990", (string)first["dateOfBirth"]);
        Assert.False(string.IsNullOrEmpty((string)first["password"]));
        Assert.NotEqual((string)first["password"], (string)second["password"]);
        // Exactly one auth log row must hold the first password, so each call stores a fresh row
        // with its own password.
        Assert.Equal(1, await Api.Count("plcc_cc", "select count(*) from PLCC_AUTH_LOG where PASSWORD = @value", (string)first["password"]));
    }

    [Fact]
    public async Task AuthLog_WithoutPartyAndBirthDate_IsStillStored()
    {
        JsonNode result = await Api.Post("api/getAuthLogDetails", new { mobileNo = "9123456780", partyId = "", dateOfBirth = "", emailId = "x@example.com", channelId = "NET" });

        Assert.True((bool)result["isResult"]);
        Assert.Equal("", (string)result["partyId"]);
        // An empty partyId comes back empty, but an empty dateOfBirth comes back null, so the two
        // fields are handled differently.
        Assert.Null((string)result["dateOfBirth"]);
        Assert.Equal("x@example.com", (string)result["emailId"]);
    }
}
