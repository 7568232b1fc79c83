// Stand-in for the game's web server: the /ws/?c=<c>&func=<func> calls over HTTP on 127.0.0.1,
// form fields in, JSON out, all data in memory (users, plays, and the word list from words.json).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

/// <summary>
/// Answers the game's calls from memory. Start opens the listener and a background thread that
/// hands each request to the thread pool. Answer reads the form body, looks up c/func in the calls
/// table and runs the handler under dataLock, after putting the fields into the shared form field
/// that Field, IntField and FormUser read, so handlers run one at a time. Handlers return Obj
/// answers in key order, and ToJson writes them, passing stored patterns that look like JSON
/// through unquoted. Ids are the list count plus one; unknown paths or calls answer 404, and an
/// exception answers 500 with its message.
/// </summary>
public class GameServer
{
	class User
	{
		public int Id, Coins = 100, Bombs = 5, ENoti = 1;
		public string Email = "", Password = "", Name = "", FbId = "", Pic = "";
		public List<int> Colors = new List<int> { 21 };
	}

	class Play
	{
		public int Id, Drawer, Guesser, WordId, Counter;
		public string P1 = "", P2 = "";
		public bool Sent, Seen, Done;
		public long Time;
	}

	// A JSON text put into an answer as it is.
	class Raw
	{
		public string Text;
	}

	// An answer object: keys in the order added.
	class Obj : List<KeyValuePair<string, object>>
	{
		public void Add(string key, object value) { Add(new KeyValuePair<string, object>(key, value)); }
	}

	class Word
	{
		public int Id, Level;
		public string Name;
	}

	class Special
	{
		public int Bombs;
		public string Category;
		public List<Word> Words;
	}

	public int Port { get; private set; }

	readonly HttpListener listener = new HttpListener();
	readonly Dictionary<string, Func<object>> calls;
	readonly List<User> users = new List<User>();
	readonly List<Play> plays = new List<Play>();
	readonly List<Word> words = new List<Word>();
	readonly List<Special> specials = new List<Special>();
	readonly Random random = new Random();
	readonly object dataLock = new object();
	Dictionary<string, string> form;

	public GameServer(int port)
	{
		Port = port;
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		LoadWords(Path.Combine(AppContext.BaseDirectory, "words.json"));
		calls = new Dictionary<string, Func<object>>
		{
			{ "user/emailverify", () => new Obj { { "user_id", ByEmail(Field("email_address"))?.Id ?? 0 } } },
			{ "user/register", () => Register() },
			{ "user/reserve", () => Reserve() },
			{ "user/login", () => Login() },
			{ "user/forgotpassword", () => ForgotPassword() },
			{ "user/changepass", () => ChangePass() },
			{ "user/logout", () => WithUser(u => Ok()) },
			{ "user/notichange", () => WithUser(u => { u.ENoti = IntField("eNoti"); return Ok(); }) },
			{ "user/updatebombs", () => WithUser(u => { u.Bombs = IntField("iBombs"); return Ok(); }) },
			{ "user/updatecoins", () => WithUser(u => { u.Coins = IntField("iCoins"); return Ok(); }) },
			{ "user/fblogin", () => FbLogin() },
			{ "user/fbfriends", () => FbFriends() },
			{ "game/buybombs", () => WithUser(BuyBombs) },
			{ "game/buycolors", () => WithUser(BuyColors) },
			{ "play/games", () => WithUser(Games) },
			{ "play/newgame", () => WithUser(NewGame) },
			{ "play/senddrawing", () => SendDrawing() },
			{ "play/receivedrawing", () => ReceiveDrawing() },
			{ "play/receivedrawingandroid", () => ReceiveDrawing() },
			{ "play/words", () => Words() },
		};
	}

	public void Start()
	{
		listener.Start();
		Thread thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
		thread.Start();
	}

	public void Stop()
	{
		listener.Close();
	}

	void Serve()
	{
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception)
			{
				return; // stopped
			}
			ThreadPool.QueueUserWorkItem(_ => Answer(context));
		}
	}

	void Answer(HttpListenerContext context)
	{
		int status = 200;
		object answer;
		try
		{
			HttpListenerRequest req = context.Request;
			Dictionary<string, string> fields = ReadForm(req);
			string key = req.QueryString["c"] + "/" + req.QueryString["func"];
			Func<object> call;
			if (!req.Url.AbsolutePath.TrimEnd('/').EndsWith("/ws") || !calls.TryGetValue(key, out call))
			{
				status = 404;
				answer = Fail("Unknown call " + key + ".");
			}
			else
			{
				lock (dataLock)
				{
					form = fields;
					answer = call();
				}
			}
		}
		catch (Exception e)
		{
			status = 500;
			answer = Fail(e.Message);
		}
		try
		{
			byte[] bytes = Encoding.UTF8.GetBytes(ToJson(answer));
			context.Response.StatusCode = status;
			context.Response.ContentType = "application/json";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
		catch (Exception)
		{
			// the client went away
		}
	}

	// Form fields of an application/x-www-form-urlencoded or multipart/form-data body.
	static Dictionary<string, string> ReadForm(HttpListenerRequest req)
	{
		Dictionary<string, string> fields = new Dictionary<string, string>();
		MemoryStream body = new MemoryStream();
		req.InputStream.CopyTo(body);
		string type = req.ContentType ?? "";
		if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
		{
			string boundary = type.Substring(type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase) + 9).Split(';')[0].Trim('"', ' ');
			// Latin-1 keeps one char per byte, so parts can be cut as text and decoded as UTF-8 after.
			string text = Encoding.Latin1.GetString(body.ToArray());
			foreach (string part in text.Split("--" + boundary))
			{
				int headEnd = part.IndexOf("\r\n\r\n");
				if (headEnd < 0)
					continue;
				string head = part.Substring(0, headEnd);
				int nameAt = head.IndexOf("name=\"");
				if (nameAt < 0)
					continue;
				nameAt += 6;
				string name = head.Substring(nameAt, head.IndexOf('"', nameAt) - nameAt);
				string value = part.Substring(headEnd + 4);
				if (value.EndsWith("\r\n"))
					value = value.Substring(0, value.Length - 2);
				fields[name] = Encoding.UTF8.GetString(Encoding.Latin1.GetBytes(value));
			}
		}
		else
		{
			string text = Encoding.UTF8.GetString(body.ToArray());
			foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				fields[name] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
		}
		return fields;
	}

	void LoadWords(string path)
	{
		using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
		{
			words.AddRange(ReadWords(doc.RootElement.GetProperty("words")));
			foreach (JsonElement s in doc.RootElement.GetProperty("specials").EnumerateArray())
			{
				specials.Add(new Special
				{
					Bombs = s.GetProperty("bombs").GetInt32(),
					Category = s.GetProperty("category").GetString(),
					Words = ReadWords(s.GetProperty("words")),
				});
			}
		}
	}

	static List<Word> ReadWords(JsonElement list)
	{
		return list.EnumerateArray().Select(w => new Word
		{
			Id = w.GetProperty("iWordID").GetInt32(),
			Level = w.GetProperty("level").GetInt32(),
			Name = w.GetProperty("name").GetString(),
		}).ToList();
	}

	#region helpers

	string Field(string name)
	{
		string value;
		return form.TryGetValue(name, out value) ? value.Trim() : "";
	}

	int IntField(string name)
	{
		int value;
		int.TryParse(Field(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
		return value;
	}

	static Obj Ok() { return new Obj { { "success", 1 } }; }

	static Obj Fail(string message) { return new Obj { { "success", 0 }, { "message", message } }; }

	static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

	User ById(int id) { return users.FirstOrDefault(u => u.Id == id); }

	User ByEmail(string email)
	{
		return email == "" ? null : users.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));
	}

	User ByName(string name) { return users.FirstOrDefault(u => string.Equals(u.Name, name, StringComparison.OrdinalIgnoreCase)); }

	// The user named by the form's user_id (or, failing that, its email_address).
	User FormUser() { return form.ContainsKey("user_id") && IntField("user_id") != 0 ? ById(IntField("user_id")) : ByEmail(Field("email_address")); }

	object WithUser(Func<User, object> call)
	{
		User u = FormUser();
		return u == null ? Fail("User not found.") : call(u);
	}

	string NewPassword()
	{
		const string chars = "abcdefghijklmnopqrstuvwxyz0123456789";
		return new string(Enumerable.Range(0, 6).Select(_ => chars[random.Next(chars.Length)]).ToArray());
	}

	User NewUser(string email, string name)
	{
		User u = new User { Id = users.Count + 1, Email = email, Password = NewPassword() };
		u.Name = name != "" && ByName(name) == null ? name : "player" + u.Id;
		for (int i = 2; ByName(u.Name) != null; i++)
			u.Name = "player" + u.Id + "_" + i;
		users.Add(u);
		return u;
	}

	Obj LoginAnswer(User u)
	{
		Obj info = new Obj { { "user_id", u.Id }, { "user_name", u.Name }, { "coins", u.Coins }, { "bombs", u.Bombs }, { "eNoti", u.ENoti } };
		if (u.Pic != "")
			info.Add("vProfilePic", u.Pic);
		return new Obj { { "success", 1 }, { "userInfo", info } };
	}

	Obj WordJson(Word w) { return new Obj { { "iWordID", w.Id }, { "level", w.Level }, { "name", w.Name }, { "coins", w.Level } }; }

	// A stored pattern as it goes into an answer: JSON text as is, anything else as a string.
	static object Pattern(string s)
	{
		string t = s.TrimStart();
		return t.StartsWith("{") || t.StartsWith("[") ? new Raw { Text = s } : (object)s;
	}

	bool Between(Play p, int a, int b) { return (p.Drawer == a && p.Guesser == b) || (p.Drawer == b && p.Guesser == a); }

	#endregion

	#region user

	object Register()
	{
		string email = Field("email_address");
		if (email == "")
			return new Obj { { "user_id", 0 }, { "password", "Email address is required." }, { "user_name", "" } };
		if (ByEmail(email) != null)
			return new Obj { { "user_id", 0 }, { "password", "Email address already registered." }, { "user_name", "" } };
		User u = NewUser(email, "");
		return new Obj { { "user_id", u.Id }, { "password", u.Password }, { "user_name", u.Name } };
	}

	object Reserve()
	{
		User u = FormUser();
		string name = Field("user_name");
		if (u == null)
			return Fail("User not found.");
		if (name == "")
			return Fail("User name is required.");
		User owner = ByName(name);
		if (owner != null && owner != u)
			return Fail("User name already taken.");
		u.Name = name;
		return Ok();
	}

	object Login()
	{
		User u = ByEmail(Field("email_address"));
		if (u == null || u.Password != Field("password"))
			return Fail("Invalid Email or Password.");
		return LoginAnswer(u);
	}

	object ForgotPassword()
	{
		User u = ByEmail(Field("email_address"));
		if (u == null)
			return Fail("Email address not found.");
		u.Password = NewPassword();
		// Stands in for the e-mail the real server sends.
		Console.WriteLine("mail to " + u.Email + ": new password " + u.Password);
		return new Obj { { "success", 1 }, { "message", "New password sent." } };
	}

	object ChangePass()
	{
		User u = ByEmail(Field("email_address"));
		if (u == null)
			return Fail("Email address not found.");
		if (Field("password") == "")
			return Fail("Password is required.");
		u.Password = Field("password");
		return new Obj { { "success", 1 }, { "message", "Password changed." } };
	}

	object FbLogin()
	{
		string fbId = Field("fb_id");
		if (fbId == "")
			return Fail("Facebook id is required.");
		User u = users.FirstOrDefault(x => x.FbId == fbId) ?? ByEmail(Field("email_address")) ?? NewUser(Field("email_address"), Field("user_name"));
		u.FbId = fbId;
		return LoginAnswer(u);
	}

	object FbFriends()
	{
		List<object> friends = new List<object>();
		foreach (string id in Field("fb_ids").Split(',').Select(s => s.Trim()).Where(s => s != ""))
		{
			User u = users.FirstOrDefault(x => x.FbId == id);
			if (u != null)
				friends.Add(new Obj { { "fb_id", id }, { "user_id", u.Id } });
		}
		return new Obj { { "success", 1 }, { "friends", friends } };
	}

	#endregion

	#region game

	object BuyBombs(User u)
	{
		int price = IntField("coins");
		if (IntField("nos") <= 0 || price < 0)
			return Fail("Invalid purchase.");
		if (u.Coins < price)
			return Fail("Not enough coins.");
		u.Coins -= price;
		u.Bombs += IntField("nos");
		return new Obj { { "success", 1 }, { "coins", u.Coins }, { "bombs", u.Bombs } };
	}

	object BuyColors(User u)
	{
		int price = IntField("coins");
		List<int> packs = Field("colors").Split(',').Select(s => { int n; return int.TryParse(s.Trim(), out n) ? n : 0; }).Where(n => n != 0).ToList();
		if (packs.Count == 0 || price < 0)
			return Fail("Invalid purchase.");
		if (packs.All(u.Colors.Contains))
			return Fail("Color pack already purchased.");
		if (u.Coins < price)
			return Fail("Not enough coins.");
		u.Coins -= price;
		u.Colors.AddRange(packs.Where(p => !u.Colors.Contains(p)).Distinct());
		return new Obj { { "success", 1 }, { "colors", u.Colors.ToList() }, { "coins", u.Coins } };
	}

	#endregion

	#region play

	// Every open play shows once for each player: in "your turn" for the one who acts next (the
	// drawer before sending, the guesser after), in "their turn" for the other.
	object Games(User u)
	{
		List<object> yours = new List<object>(), theirs = new List<object>();
		foreach (Play p in plays.Where(p => !p.Done && (p.Drawer == u.Id || p.Guesser == u.Id)).OrderByDescending(p => p.Time))
		{
			User other = ById(p.Drawer == u.Id ? p.Guesser : p.Drawer);
			bool guess = p.Guesser == u.Id && p.Sent;
			Obj game = new Obj
			{
				{ "iPlayID", p.Id }, { "user_id", other.Id }, { "user_name", other.Name }, { "time", p.Time },
				{ "guess", guess ? 1 : 0 }, { "seen", p.Seen ? 1 : 0 }, { "counter", p.Counter },
			};
			if (guess || (p.Drawer == u.Id && !p.Sent))
				yours.Add(game);
			else
				theirs.Add(game);
		}
		List<object> suggested = users
			.Where(o => o != u && !plays.Any(p => !p.Done && Between(p, u.Id, o.Id)))
			.Take(10)
			.Select(o => (object)new Obj { { "user_id", o.Id }, { "user_name", o.Name } })
			.ToList();
		return new Obj
		{
			{ "success", 1 }, { "coins", u.Coins }, { "bombs", u.Bombs }, { "colors", u.Colors.ToList() },
			{ "yourturn", yours }, { "theirturn", theirs }, { "suggested", suggested },
		};
	}

	// A new play with the caller drawing. A drawing that waits for the caller's guess is finished
	// by it (the caller has guessed and now draws back); an unsent play of the caller's is reused.
	object NewGame(User u)
	{
		User other = ById(IntField("opponent_id"));
		if (other == null || other == u)
			return Fail("Opponent not found.");
		string pattern = form.ContainsKey("bPattern1") ? form["bPattern1"] : "";
		Play open = plays.FirstOrDefault(p => !p.Done && Between(p, u.Id, other.Id));
		if (open != null && open.Drawer == u.Id && !open.Sent)
		{
			if (pattern != "")
				open.P1 = pattern;
			open.Time = Now();
			return new Obj { { "success", 1 }, { "iPlayID", open.Id } };
		}
		if (open != null && !(open.Guesser == u.Id && open.Sent))
			return Fail("It is " + other.Name + "'s turn.");
		if (open != null)
			open.Done = true;
		Play play = new Play
		{
			Id = plays.Count + 1, Drawer = u.Id, Guesser = other.Id, P1 = pattern, Time = Now(),
			Counter = plays.Count(p => Between(p, u.Id, other.Id)) + 1,
		};
		plays.Add(play);
		return new Obj { { "success", 1 }, { "iPlayID", play.Id } };
	}

	object SendDrawing()
	{
		Play p = plays.FirstOrDefault(x => x.Id == IntField("iPlayID"));
		if (p == null || p.Done)
			return Fail("Game not found.");
		p.P2 = form.ContainsKey("bPattern2") ? form["bPattern2"] : "";
		p.WordId = IntField("iWordID");
		p.Sent = true;
		p.Seen = false;
		p.Time = Now();
		// The drawer's coins and kisses as the game holds them.
		User drawer = ById(p.Drawer);
		if (Field("iCoins") != "")
			drawer.Coins = IntField("iCoins");
		if (Field("iBombs") != "")
			drawer.Bombs = IntField("iBombs");
		return Ok();
	}

	object ReceiveDrawing()
	{
		Obj answer = Ok();
		Play p = plays.FirstOrDefault(x => x.Id == IntField("iPlayID"));
		if (p == null)
			return answer;
		if (p.Sent)
			p.Seen = true;
		if (p.P1 != "")
			answer.Add("bPattern1", Pattern(p.P1));
		if (p.P2 != "")
			answer.Add("bPattern2", Pattern(p.P2));
		return answer;
	}

	// One word of each level, and every special category.
	object Words()
	{
		List<object> list = new List<object>();
		for (int level = 1; level <= 3; level++)
		{
			List<Word> some = words.Where(w => w.Level == level).ToList();
			if (some.Count > 0)
				list.Add(WordJson(some[random.Next(some.Count)]));
		}
		List<object> special = specials
			.Select(s => (object)new Obj { { "bombs", s.Bombs }, { "category", s.Category }, { "words", s.Words.Select(w => (object)WordJson(w)).ToList() } })
			.ToList();
		return new Obj { { "success", 1 }, { "words", list }, { "specials", special } };
	}

	#endregion

	#region JSON

	static string ToJson(object value)
	{
		StringBuilder sb = new StringBuilder();
		Write(sb, value);
		return sb.ToString();
	}

	static void Write(StringBuilder sb, object value)
	{
		if (value == null)
			sb.Append("null");
		else if (value is Raw)
			sb.Append(((Raw)value).Text);
		else if (value is string)
			WriteString(sb, (string)value);
		else if (value is int || value is long)
			sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
		else if (value is Obj)
		{
			sb.Append('{');
			bool first = true;
			foreach (KeyValuePair<string, object> kv in (Obj)value)
			{
				if (!first)
					sb.Append(',');
				first = false;
				WriteString(sb, kv.Key);
				sb.Append(':');
				Write(sb, kv.Value);
			}
			sb.Append('}');
		}
		else
		{
			sb.Append('[');
			bool first = true;
			foreach (object item in (IEnumerable)value)
			{
				if (!first)
					sb.Append(',');
				first = false;
				Write(sb, item);
			}
			sb.Append(']');
		}
	}

	static void WriteString(StringBuilder sb, string s)
	{
		sb.Append('"');
		foreach (char c in s)
		{
			if (c == '"' || c == '\\')
				sb.Append('\\').Append(c);
			else if (c < ' ')
				sb.Append("\\u").Append(((int)c).ToString("x4"));
			else
				sb.Append(c);
		}
		sb.Append('"');
	}

	#endregion
}
