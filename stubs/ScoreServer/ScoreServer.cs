// Stand-in of the game's high-score server, which is not part of the project: a small HTTP server
// on this machine that answers WBScoring's three calls from what it is sent, in query-string form.
//   get-key?game=G                       result=success&key=K (a fresh key)
//   save?game=G&score=&level=&opt1=&opt2=&k=K&h=H
//                                        stores the score when K was issued and H is the MD5 of
//                                        (K + G + player + score + level + opt1 + opt2) in lower case
//                                        followed by the hash key; player is the name the browser's
//                                        cookie would carry, empty here
//   dump?game=G                          the stored scores of G, one a line
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Web;

public class ScoreServer
{
	public const string DefaultHashKey = "HASH_KEY_PLACEHOLDER";

	readonly HttpListener listener = new HttpListener();
	readonly string hashKey;
	/// <summary>The keys issued, with the game each was issued for.</summary>
	public readonly Dictionary<string, string> keys = new Dictionary<string, string>();
	public readonly List<string> scores = new List<string>();

	/// <summary>Listens on http://127.0.0.1:port/ until Stop.</summary>
	public ScoreServer(int port, string hashKey)
	{
		this.hashKey = hashKey;
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Task.Run(Serve);
	}

	public void Stop() { listener.Close(); }

	async Task Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = await listener.GetContextAsync(); }
			catch (Exception) { return; }
			string answer;
			lock (scores) answer = Answer(context.Request.Url.AbsolutePath, HttpUtility.ParseQueryString(context.Request.Url.Query));
			byte[] body = Encoding.UTF8.GetBytes(answer);
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	string Answer(string path, NameValueCollection q)
	{
		string game = q["game"] ?? "";
		switch (path)
		{
			case "/games/score/get-key":
				string key = Guid.NewGuid().ToString("N");
				keys[key] = game;
				return "result=success&key=" + key;
			case "/games/score/save":
				string k = q["k"] ?? "";
				if (!keys.ContainsKey(k) || keys[k] != game)
					return "result=failure&reason=unknown key";
				string check = Md5((k + game + "" + q["score"] + q["level"] + q["opt1"] + q["opt2"]).ToLower() + hashKey);
				if (check != q["h"])
					return "result=failure&reason=check failed";
				scores.Add("game=" + game + "&score=" + q["score"] + "&level=" + q["level"] + "&opt1=" + q["opt1"] + "&opt2=" + q["opt2"]);
				return "result=success";
			case "/games/score/dump":
				return string.Join("\n", scores.FindAll(s => s.StartsWith("game=" + game + "&")));
			default:
				return "result=failure&reason=unknown call";
		}
	}

	static string Md5(string data)
	{
		StringBuilder hex = new StringBuilder();
		foreach (byte b in MD5.HashData(Encoding.UTF8.GetBytes(data))) hex.Append(b.ToString("x2"));
		return hex.ToString();
	}

	/// <summary>--port (SCORE_SERVER_PORT, 8077 by default) and --hash-key (SCORE_SERVER_HASH_KEY).</summary>
	public static void Main(string[] args)
	{
		string port = Environment.GetEnvironmentVariable("SCORE_SERVER_PORT") ?? "8077";
		string hash = Environment.GetEnvironmentVariable("SCORE_SERVER_HASH_KEY") ?? DefaultHashKey;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--port") port = args[i + 1];
			if (args[i] == "--hash-key") hash = args[i + 1];
		}
		new ScoreServer(int.Parse(port), hash);
		Console.WriteLine("Score server on http://127.0.0.1:" + port + "/ (Ctrl+C stops it)");
		Task.Delay(-1).Wait();
	}
}
