// Stand-in for the push notification service (not part of the product). The service's
// FCMPushNotification posts each push as JSON to the "FCMUrl" setting; this listener on
// 127.0.0.1 (PUSH_PORT, default 8090) takes every POST, appends its body as one line to the file
// PUSH_LOG (default pushes.jsonl), so tests can read which device got which message, and answers
// as a push service does: {"success":1,"failure":0} for a message with a device id, else failure.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;

var port = Environment.GetEnvironmentVariable("PUSH_PORT") ?? "8090";
var log = Environment.GetEnvironmentVariable("PUSH_LOG") ?? "pushes.jsonl";
var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"push stand-in listening on 127.0.0.1:{port}, log {log}");
while (true)
{
    var ctx = listener.GetContext();
    string body;
    using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
    bool ok;
    try
    {
        using var doc = JsonDocument.Parse(body);
        ok = doc.RootElement.TryGetProperty("to", out var to) && !string.IsNullOrEmpty(to.GetString());
        File.AppendAllText(log, JsonSerializer.Serialize(doc.RootElement) + "\n");
    }
    catch (JsonException) { ok = false; }
    ctx.Response.StatusCode = 200;
    ctx.Response.ContentType = "application/json";
    var answer = Encoding.UTF8.GetBytes(ok ? "{\"success\":1,\"failure\":0}" : "{\"success\":0,\"failure\":1}");
    ctx.Response.OutputStream.Write(answer, 0, answer.Length);
    ctx.Response.Close();
}
