// Stand-in for the game's HTTP servers (appserver, game-server, scores, ranking-server, score and ads
// hosts): one process on 127.0.0.1, reached through http_proxy. It answers by path, from what it
// was sent and what it has stored in memory; the settings documents and the story stage list are
// data files beside it. A GET of a reporting path with myHash reads back what was stored for it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;

public static class Server
{
	static readonly object gate = new object();
	static readonly Dictionary<string, string> names = new Dictionary<string, string>();
	static readonly Dictionary<string, Dictionary<string, int>> best = new Dictionary<string, Dictionary<string, int>>();
	static readonly Dictionary<string, string> reports = new Dictionary<string, string>();

	public static int Main(string[] args)
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
		listener.Start();
		Console.WriteLine("Server on 127.0.0.1:" + args[0]);
		while (true)
		{
			TcpClient client = listener.AcceptTcpClient();
			new Thread(() => Serve(client)) { IsBackground = true }.Start();
		}
	}

	static void Serve(TcpClient client)
	{
		using (client)
		using (NetworkStream net = client.GetStream())
		{
			try
			{
				string[] request = ReadLine(net).Split(' ');
				Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				for (string line = ReadLine(net); line.Length > 0; line = ReadLine(net))
					headers[line.Substring(0, line.IndexOf(':'))] = line.Substring(line.IndexOf(':') + 1).Trim();
				string value;
				if (headers.TryGetValue("Expect", out value) && value.StartsWith("100")) Write(net, "HTTP/1.1 100 Continue\r\n\r\n");
				byte[] body = new byte[headers.TryGetValue("Content-Length", out value) ? int.Parse(value) : 0];
				for (int read = 0; read < body.Length;) read += net.Read(body, read, body.Length - read);
				Uri url = new Uri(request[1].StartsWith("/") ? "http://localhost" + request[1] : request[1]);
				Dictionary<string, string> query = Form(url.Query.TrimStart('?'));
				Dictionary<string, string> form = Form(Encoding.UTF8.GetString(body));
				string answer;
				lock (gate) answer = Answer(url.AbsolutePath, query, form, request[0] == "POST", Encoding.UTF8.GetString(body));
				Console.WriteLine(request[0] + " " + url + (body.Length > 0 ? " " + Encoding.UTF8.GetString(body) : string.Empty));
				Reply(net, answer == null ? "404 Not Found" : "200 OK", answer ?? string.Empty);
			}
			catch (Exception e)
			{
				Console.WriteLine("Server: " + e.Message);
				Reply(net, "400 Bad Request", string.Empty);
			}
		}
	}

	static string Answer(string path, Dictionary<string, string> query, Dictionary<string, string> form, bool post, string body)
	{
		string file = path.Substring(path.LastIndexOf('/') + 1);
		switch (file)
		{
			case "initdasdasdasdsd.php": return Data("settings.xml");
			case "inixml_and.php": return Data("ad_settings.xml");
			case "story.php": return Stages(string.Empty);
			case "story_easy.php": return Stages("Easy");
			case "member_check.php": return MemberCheck(form);
			case "score_list2.php": return ScoreList(form);
			case "str.php": return ShareMessage(form);
			case "ranktotal_update.php":
			case "regist_info.php":
				if (!post) { string stored; return reports.TryGetValue(file + Field(query, "myHash"), out stored) ? stored : string.Empty; }
				return Report(file, form, body);
		}
		return null;
	}

	static string Data(string name)
	{
		return File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name), Encoding.UTF8);
	}

	// The stage list of one difficulty, encrypted the way Crypt.Decrypt reads it.
	static string Stages(string difficulty)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(Data("story.xml"));
		foreach (XmlElement list in doc.GetElementsByTagName("stages"))
			if (list.GetAttribute("difficulty") == difficulty) return Crypt.Encrypt(list.OuterXml);
		return null;
	}

	// With myName, registers that name for myHash; without it, tells whether myHash is registered.
	static string MemberCheck(Dictionary<string, string> form)
	{
		string hash = Field(form, "myHash");
		if (form.ContainsKey("myName"))
		{
			names[hash] = form["myName"];
			return "regist_member=1";
		}
		return names.ContainsKey(hash) ? "check_member=1" : "check_member=0";
	}

	// Keeps the best score per mode, and answers the top ten names, their scores, then the caller's
	// name, score, place and the rank title it sent (encrypted with the game's Crypt) as the suffix:
	// name=n1,..,n10&score=s1,..,s10&mynam=NAME&mysco=SCORE&myran=PLACE&mysuf=RANK
	static string ScoreList(Dictionary<string, string> form)
	{
		string hash = Field(form, "myHash"), mode = Field(form, "mode");
		int score;
		int.TryParse(Field(form, "myScore"), out score);
		if (!best.ContainsKey(mode)) best[mode] = new Dictionary<string, int>();
		Dictionary<string, int> board = best[mode];
		if (!board.ContainsKey(hash) || board[hash] < score) board[hash] = score;
		List<KeyValuePair<string, int>> order = board.OrderByDescending(p => p.Value).ToList();
		List<string> top = order.Take(10).Select(p => Name(p.Key)).ToList();
		List<string> scores = order.Take(10).Select(p => p.Value.ToString()).ToList();
		while (top.Count < 10) { top.Add(string.Empty); scores.Add(string.Empty); }
		int rank = order.FindIndex(p => p.Key == hash) + 1;
		return "name=" + string.Join(",", top) + "&score=" + string.Join(",", scores)
			+ "&mynam=" + Name(hash) + "&mysco=" + board[hash] + "&myran=" + rank + "&mysuf=" + Crypt.Decrypt(Field(form, "rank"));
	}

	static string ShareMessage(Dictionary<string, string> form)
	{
		string[] modes = { "ノーマル", "ハード", "エキスパート", "レベルアップ" };
		int mode;
		int.TryParse(Field(form, "mode"), out mode);
		string name = mode >= 0 && mode < modes.Length ? modes[mode] : "ストーリー";
		return name + "モードで巨人を" + Field(form, "point") + "体討伐した！";
	}

	// Stores what was sent, by the player's hash (the story report sends it inside its encrypted d).
	static string Report(string file, Dictionary<string, string> form, string body)
	{
		string hash = form.ContainsKey("d") ? Field(Form(Crypt.Decrypt(form["d"])), "hash") : Field(form, "myHash");
		reports[file + hash] = body;
		return "ok";
	}

	static string Name(string hash)
	{
		string name;
		return names.TryGetValue(hash, out name) ? name : string.Empty;
	}

	static string Field(Dictionary<string, string> form, string key)
	{
		string value;
		return form.TryGetValue(key, out value) ? value : string.Empty;
	}

	static Dictionary<string, string> Form(string text)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		foreach (string pair in text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
		{
			int eq = pair.IndexOf('=');
			string key = eq < 0 ? pair : pair.Substring(0, eq), value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
			form[Uri.UnescapeDataString(key.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
		}
		return form;
	}

	static string ReadLine(Stream s)
	{
		List<byte> line = new List<byte>();
		for (int b = s.ReadByte(); b >= 0 && b != '\n'; b = s.ReadByte()) if (b != '\r') line.Add((byte)b);
		return Encoding.UTF8.GetString(line.ToArray());
	}

	static void Write(Stream s, string text)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		s.Write(bytes, 0, bytes.Length);
	}

	static void Reply(Stream s, string status, string body)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(body);
		Write(s, "HTTP/1.1 " + status + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
		s.Write(bytes, 0, bytes.Length);
	}
}
