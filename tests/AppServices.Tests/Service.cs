using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using MySqlConnector;

// The tests share one service and one database, so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace AppServices.Tests
{
    /// <summary>What the tests share: the service's address and token, JSON calls, the database.</summary>
    public static class Service
    {
        public const string Token = "ESS-APP-TOKEN-2024";
        public static readonly string BaseUrl = Environment.GetEnvironmentVariable("SERVICE_URL") ?? "http://127.0.0.1:8080/AppServices.svc/";
        public static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(120) };
        static readonly string DbConnection = "Server=127.0.0.1;Port=33060;Database=dbo;User ID=root;AllowUserVariables=true";
        /// <summary>The repository's top folder.</summary>
        public static readonly string Root = FindRoot();

        /// <summary>POSTs the request as JSON to the operation, as the app does, and returns the answer.</summary>
        public static JsonElement Call(string operation, object request)
        {
            var body = new StringContent(JsonSerializer.Serialize(request), Encoding.UTF8, "application/json");
            var response = Http.PostAsync(BaseUrl + operation, body).Result;
            var text = response.Content.ReadAsStringAsync().Result;
            Assert(response.IsSuccessStatusCode, operation + " answered " + (int)response.StatusCode + ": " + text);
            return JsonDocument.Parse(text).RootElement.Clone();
        }

        /// <summary>Rows of a query on the database behind the stand-in.</summary>
        public static List<Dictionary<string, object>> Query(string sql, params (string, object)[] args)
        {
            using var con = new MySqlConnection(DbConnection);
            con.Open();
            using var cmd = new MySqlCommand(sql, con);
            foreach (var (name, value) in args) cmd.Parameters.AddWithValue(name, value);
            using var reader = cmd.ExecuteReader();
            var rows = new List<Dictionary<string, object>>();
            while (reader.Read())
                rows.Add(Enumerable.Range(0, reader.FieldCount).ToDictionary(reader.GetName, reader.GetValue, StringComparer.OrdinalIgnoreCase));
            return rows;
        }

        public static void Execute(string sql, params (string, object)[] args)
        {
            using var con = new MySqlConnection(DbConnection);
            con.Open();
            using var cmd = new MySqlCommand(sql, con);
            foreach (var (name, value) in args) cmd.Parameters.AddWithValue(name, value);
            cmd.ExecuteNonQuery();
        }

        /// <summary>The pushes the push stand-in has received so far.</summary>
        public static List<JsonElement> Pushes()
        {
            var file = Path.Combine(Root, ".run", "pushes.jsonl");
            if (!File.Exists(file)) return new List<JsonElement>();
            return File.ReadAllLines(file).Where(l => l.Trim() != "").Select(l => JsonDocument.Parse(l).RootElement.Clone()).ToList();
        }

        // The repository is found from this source file's place, wherever the build output is.
        static string FindRoot([System.Runtime.CompilerServices.CallerFilePath] string here = "")
        {
            var dir = Path.GetDirectoryName(here);
            while (dir != null && !File.Exists(Path.Combine(dir, "run.sh"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }

        static void Assert(bool condition, string message)
        {
            if (!condition) throw new Exception(message);
        }
    }
}
