// Stand-in for the bank's OTP message gateway (KB0191 sends an OTP, KB0192 validates one) and for the
// key-fact-statement service, written from PLCCWebAPI's LoginService and KFSService. Requests are
// signed with the shared APISecreteKey; an OTP is delivered by appending the message, one JSON line,
// to the outbox file (GATEWAY_OUTBOX), where a user or a test reads it as from a phone. The statement
// is a hand-made one-page PDF that states the figures it received.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();
string apiSecret = builder.Configuration["APISecreteKey"];
string kfsApiKey = builder.Configuration["KFSXAPIKey"];
string outbox = builder.Configuration["GATEWAY_OUTBOX"] ?? "outbox.txt";
var otps = new ConcurrentDictionary<string, string>();

bool IsSigned(HttpRequest request)
{
    byte[] hash = HMACSHA256.HashData(Encoding.UTF8.GetBytes(apiSecret), Encoding.UTF8.GetBytes(request.Headers["timestamp"].ToString()));
    return request.Headers["signature"].ToString() == Convert.ToBase64String(hash);
}

IResult Reply(string statusCode, string statusMessage, object data = null) =>
    Results.Json(new { status_code = statusCode, status_msg = statusMessage, data });

app.MapPost("/KB0191", (HttpRequest request) =>
{
    if (!IsSigned(request)) return Reply("101", "Invalid signature");
    JsonNode detail = JsonNode.Parse(request.Query["data"].ToString())["detail"];
    string otp = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
    string otpId = Guid.NewGuid().ToString("N");
    otps[otpId] = otp;
    var message = new { mobile_no = (string)detail["mobile_no"], otp_id = otpId, otp, p1 = (string)detail["p1"], p2 = (string)detail["p2"], p3 = (string)detail["p3"] };
    lock (otps) File.AppendAllText(outbox, JsonSerializer.Serialize(message) + "\n");
    return Reply("0", "OTP sent successfully", new { otp_id = otpId });
});

app.MapPost("/KB0192", (HttpRequest request) =>
{
    if (!IsSigned(request)) return Reply("101", "Invalid signature");
    JsonNode detail = JsonNode.Parse(request.Query["data"].ToString())["detail"];
    string otpId = (string)detail["otp_id"] ?? "";
    if (!otps.TryGetValue(otpId, out string otp)) return Reply("102", "Unknown otp_id");
    string otpHash = Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(otp)));
    return otpHash == (string)detail["otp_val"] ? Reply("0", "OTP validated successfully") : Reply("103", "Invalid OTP");
});

app.MapPost("/kfs", async (HttpRequest request) =>
{
    if (request.Headers["X-API-Key"].ToString() != kfsApiKey) return Results.StatusCode(StatusCodes.Status401Unauthorized);
    var figures = await JsonSerializer.DeserializeAsync<Dictionary<string, string>>(request.Body);
    return Results.File(StatementPdf(figures.Select(f => f.Key + ": " + f.Value)), "application/pdf");
});

app.Run();

static byte[] StatementPdf(IEnumerable<string> lines)
{
    var text = new StringBuilder("BT /F1 12 Tf 50 790 Td 18 TL (Key Fact Statement) Tj");
    foreach (string line in lines)
        text.Append(" T* (").Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj");
    text.Append(" ET");
    string[] objects =
    {
        "<< /Type /Catalog /Pages 2 0 R >>",
        "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
        "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
        "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
        $"<< /Length {text.Length} >>\nstream\n{text}\nendstream",
    };
    var pdf = new StringBuilder("%PDF-1.4\n");
    var offsets = new List<int>();
    for (int i = 0; i < objects.Length; i++)
    {
        offsets.Add(pdf.Length);
        pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
    }
    int xref = pdf.Length;
    pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
    foreach (int offset in offsets) pdf.Append($"{offset:D10} 00000 n \n");
    pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
    return Encoding.ASCII.GetBytes(pdf.ToString());
}
