// Stand-in for the Guanyi ERP HTTP API (login and gy.erp.warehouse.get), reached as an HTTP proxy
// (the service's http_proxy points here), with its accounts and warehouses from data.json.
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

// Answers HTTP requests on the loopback port, each connection on its own task: it reads the
// request line, the headers and a body of Content-Length characters, and sends requests for the
// login path to a check of email and password against the accounts in data.json. Requests for the
// API path get a checked appkey, session key and MD5 sign, then one page of warehouses. Any other
// path gets 404, and every reply closes the connection.
var port = args.Length > 1 && args[0] == "--port" ? int.Parse(args[1]) : 8089;
var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"listening on 127.0.0.1:{port}");
while (true)
{
    var client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() => Serve(client));
}

void Serve(TcpClient client)
{
    using (client)
    using (var stream = client.GetStream())
    {
        var reader = new StreamReader(stream, Encoding.UTF8);
        var target = (reader.ReadLine() ?? "").Split(' ');
        int length = 0;
        for (string line; !string.IsNullOrEmpty(line = reader.ReadLine());)
            if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                length = int.Parse(line.Substring(15).Trim());
        var buffer = new char[length];
        for (int read = 0; read < length;)
        {
            int n = reader.Read(buffer, read, length - read);
            if (n <= 0) break;
            read += n;
        }
        string path = target.Length > 1 ? new Uri(new Uri("http://localhost"), target[1]).AbsolutePath : "";
        string reply = path switch
        {
            "/csPrint/login/emailLogin" => Login(new string(buffer)),
            "/rest/erp_open" => Api(new string(buffer)),
            _ => null
        };
        var body = Encoding.UTF8.GetBytes(reply ?? "not found");
        var head = $"HTTP/1.1 {(reply == null ? "404 Not Found" : "200 OK")}\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n";
        stream.Write(Encoding.ASCII.GetBytes(head));
        stream.Write(body);
    }
}

string Fail(string why) => new JsonObject { ["success"] = false, ["errorDesc"] = why }.ToJsonString();

JsonNode Account(Func<JsonNode, bool> match) => data["accounts"].AsArray().FirstOrDefault(match);

string Login(string form)
{
    var fields = form.Split('&').Select(p => p.Split('=', 2)).Where(p => p.Length == 2)
        .ToDictionary(p => WebUtility.UrlDecode(p[0]), p => WebUtility.UrlDecode(p[1]));
    var account = Account(a => fields.GetValueOrDefault("email") == (string)a["email"] && fields.GetValueOrDefault("password") == (string)a["password"]);
    if (account == null)
        return Fail("wrong email or password");
    return new JsonObject { ["success"] = true, ["appKey"] = (string)account["appKey"], ["appSecret"] = (string)account["appSecret"], ["sessionKey"] = (string)account["sessionKey"] }.ToJsonString();
}

string Api(string json)
{
    JsonNode request;
    try { request = JsonNode.Parse(json); } catch (JsonException) { return Fail("bad request"); }
    var account = Account(a => (string)request["appkey"] == (string)a["appKey"] && (string)request["sessionkey"] == (string)a["sessionKey"]);
    if (account == null)
        return Fail("invalid appkey or sessionkey");
    // the sign is MD5(secret + request without its sign + secret), upper-case hex
    string unsigned = Regex.Replace(json, ",\"sign\":\"[^\"]*\"", "");
    string sign = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes((string)account["appSecret"] + unsigned + (string)account["appSecret"])));
    if ((string)request["sign"] != sign)
        return Fail("sign error");
    if ((string)request["method"] != "gy.erp.warehouse.get")
        return Fail("unknown method");
    int pageNo = Math.Max(1, (int?)request["page_no"] ?? 1), pageSize = Math.Max(1, (int?)request["page_size"] ?? 10);
    var all = data["warehouses"].AsArray();
    var page = new JsonArray(all.Skip((pageNo - 1) * pageSize).Take(pageSize).Select(w => w.DeepClone()).ToArray());
    return new JsonObject { ["success"] = true, ["total"] = all.Count, ["warehouses"] = page }.ToJsonString();
}
