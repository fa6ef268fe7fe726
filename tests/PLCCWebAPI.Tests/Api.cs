using System.Net.Http.Json;
using System.Text.Json.Nodes;
using MySqlConnector;

namespace PLCCWebAPI.Tests;

/// <summary>Calls the running program (start.sh) over HTTP and reads what it stored or sent.</summary>
static class Api
{
    public static readonly HttpClient Client = new() { BaseAddress = new Uri("http://127.0.0.1:8080/") };

    public static async Task<JsonNode> Post(string path, object body)
    {
        HttpResponseMessage response = await Client.PostAsJsonAsync(path, body);
        response.EnsureSuccessStatusCode();
        return JsonNode.Parse(await response.Content.ReadAsStringAsync());
    }

    /// <summary>Runs a COUNT query against the stand-in database.</summary>
    public static async Task<long> Count(string database, string sql, object value)
    {
        await using var connection = new MySqlConnection($"Server=127.0.0.1;Database={database};User ID=plcc;Password=plcc");
        await connection.OpenAsync();
        var command = new MySqlCommand(sql, connection);
        command.Parameters.AddWithValue("@value", value);
        return Convert.ToInt64(await command.ExecuteScalarAsync());
    }

    /// <summary>The messages that the OTP gateway stand-in delivered, as a phone would show them.</summary>
    public static List<JsonNode> Outbox()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "start.sh"))) dir = dir.Parent;
        string outbox = Path.Combine(dir.FullName, ".run", "outbox.txt");
        return File.Exists(outbox) ? File.ReadAllLines(outbox).Select(line => JsonNode.Parse(line)).ToList() : new List<JsonNode>();
    }

    public static JsonNode Message(string otpId) => Outbox().Single(m => (string)m["otp_id"] == otpId);
}
