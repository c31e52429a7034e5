// Stand-in for the game's servers: the network-racing game server (players, matches, scores and
// sample records), the record file storage, the gift-code service, the update file and the promo
// list. It keeps everything in memory and listens on 127.0.0.1 only. The game reaches it through
// the engine stand-in's STANDIN_SERVER setting, which makes it the proxy for the code's addresses,
// so requests arrive with their original host and path.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace ServerStandIn
{
	public class GameServer : IDisposable
	{
		const string SecurityCode = "SECURITY_CODE_16";
		const int JoinConflict = 10, NotFound = 1, BadRequest = 2, BadChecksum = 3;

		class Player { public int Id; public string Name, DeviceId; public int Image, Level; }
		class Match
		{
			public int Id, CreatorId, ChallengerId, Difficulty, SceneId, LevelId, Bet, CreatorImage, CreatorLevel, Status;
			public int CreatorScore, ChallengerScore, ChallengerImage, ChallengerLevel;
			public string CreatorName, CreatorInfo, LevelInfo, CreatorFile, ChallengerName, ChallengerInfo, ChallengerFile;
			public DateTime Created, Updated;
		}
		class Record
		{
			public int Id, LevelId, VerCode, Image, Level, Score;
			public string Name, Info, File;
			public bool Confirmed;
			public DateTime Created;
		}

		readonly object sync = new object ();
		readonly Dictionary<int, Player> players = new Dictionary<int, Player> ();
		readonly Dictionary<int, Match> matches = new Dictionary<int, Match> ();
		readonly Dictionary<int, Record> records = new Dictionary<int, Record> ();
		readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]> ();
		readonly Dictionary<string, string> giftCodes = new Dictionary<string, string> ();
		readonly HashSet<string> usedGiftCodes = new HashSet<string> ();
		readonly Dictionary<string, byte[]> promoImages = new Dictionary<string, byte[]> ();
		int nextId = 1;
		WebApplication app;

		/// <summary>The base URL to put in STANDIN_SERVER.</summary>
		public string Url { get; private set; }
		/// <summary>The server's clock; a test may set it.</summary>
		public Func<DateTime> Clock = () => DateTime.UtcNow;
		/// <summary>The version and link of the update file; null serves no update entry.</summary>
		public string UpdateVersion = "1.0.0";
		public string UpdateLink = "market://details?id=update.example";
		/// <summary>The promo list served as JSON (name, id, url, icon, icon2).</summary>
		public List<Dictionary<string, string>> Promos = new List<Dictionary<string, string>> ();
		/// <summary>Every request, as "HOST/path".</summary>
		public readonly List<string> Requests = new List<string> ();

		/// <summary>Starts listening on 127.0.0.1 at the port (0: any free one).</summary>
		public static GameServer Start (int port = 0)
		{
			var server = new GameServer ();
			var builder = WebApplication.CreateSlimBuilder ();
			builder.Logging.ClearProviders ();
			builder.WebHost.UseUrls ("http://127.0.0.1:" + port);
			server.app = builder.Build ();
			server.app.Run (server.Handle);
			server.app.StartAsync ().Wait ();
			server.Url = server.app.Urls.First ();
			return server;
		}

		public void Dispose () { app.StopAsync ().Wait (); }

		/// <summary>Blocks until the process is asked to stop (Ctrl+C).</summary>
		public void WaitForShutdown () { app.WaitForShutdownAsync ().Wait (); }

		/// <summary>A gift code worth "coins-jewels", usable once.</summary>
		public void AddGiftCode (string code, int coins, int jewels) { lock (sync) giftCodes [code] = coins + "-" + jewels; }

		/// <summary>A promoted game with its two banner images, served under www.publisher.example.</summary>
		public void AddPromo (string name, string id, string url, byte[] image, byte[] image2)
		{
			string icon = "http://www.publisher.example/recommend/" + id + ".png";
			string icon2 = "http://www.publisher.example/recommend/" + id + "2.png";
			promoImages ["/recommend/" + id + ".png"] = image;
			promoImages ["/recommend/" + id + "2.png"] = image2;
			Promos.Add (new Dictionary<string, string> { { "name", name }, { "id", id }, { "url", url }, { "icon", icon }, { "icon2", icon2 } });
		}

		public byte[] GetFile (string fileId) { lock (sync) return files.TryGetValue (fileId, out byte[] f) ? f : null; }

		async Task Handle (HttpContext context)
		{
			var request = context.Request;
			string host = request.Host.Host, path = request.Path.Value ?? "/";
			byte[] body;
			using (var ms = new MemoryStream ()) {
				await request.Body.CopyToAsync (ms);
				body = ms.ToArray ();
			}
			lock (sync) Requests.Add (host + path);
			string text;
			byte[] bytes = null;
			int status = 200;
			lock (sync) {
				if (host == "api.racing.example" && path.StartsWith ("/api/networkracing/"))
					text = Api (path.Substring ("/api/networkracing/".Length), request.Query ["checksum"], body);
				else if (host == "upload.racing.example" && path.StartsWith ("/v2/motoxchallenge/record/"))
					text = Upload (path.Substring ("/v2/motoxchallenge/record/".Length), body);
				else if (host == "download.racing.example" && path.StartsWith ("/motoxchallenge/record/") && files.TryGetValue (path.Substring ("/motoxchallenge/record/".Length), out bytes))
					text = null;
				else if (host == "giftcode.example" && path == "/exchange")
					text = GiftCode (Form (body));
				else if (host == "updates.example" && path.StartsWith ("/update/"))
					text = UpdateFile ();
				else if (host == "www.publisher.example" && path == "/recommend/more_android.json")
					text = JsonSerializer.Serialize (Promos);
				else if (host == "www.publisher.example" && promoImages.TryGetValue (path, out bytes))
					text = null;
				else {
					text = "Not Found";
					status = 404;
				}
			}
			context.Response.StatusCode = status;
			bytes = bytes ?? Encoding.UTF8.GetBytes (text);
			await context.Response.Body.WriteAsync (bytes, 0, bytes.Length);
		}

		static Dictionary<string, string> Form (byte[] body)
		{
			var form = new Dictionary<string, string> ();
			foreach (string pair in Encoding.UTF8.GetString (body).Split ('&', StringSplitOptions.RemoveEmptyEntries)) {
				int eq = pair.IndexOf ('=');
				string key = Uri.UnescapeDataString ((eq < 0 ? pair : pair.Substring (0, eq)).Replace ('+', ' '));
				form [key] = eq < 0 ? "" : Uri.UnescapeDataString (pair.Substring (eq + 1).Replace ('+', ' '));
			}
			return form;
		}

		static string Reply (int code, object data, string desc = "")
		{
			return JsonSerializer.Serialize (new Dictionary<string, object> { { "err_code", code }, { "err_desc", desc }, { "data", data } });
		}

		string Time (DateTime t) { return t.ToString ("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }

		/// <summary>The checksum the game sends: MD5 of 8 zero bytes and the form, hex, characters 8 to 23.</summary>
		static string Checksum (byte[] body)
		{
			byte[] hash = MD5.HashData (new byte[8].Concat (body).ToArray ());
			return string.Concat (hash.Select (b => b.ToString ("X2"))).Substring (8, 16);
		}

		string Api (string kind, string checksum, byte[] body)
		{
			if (checksum != Checksum (body)) return Reply (BadChecksum, null, "bad checksum");
			var f = Form (body);
			Func<string, int> num = k => f.TryGetValue (k, out string v) && int.TryParse (v, out int n) ? n : 0;
			Func<string, string> str = k => f.TryGetValue (k, out string v) ? v : "";
			DateTime now = Clock ();
			Match m;
			switch (kind) {
			case "RegPlayer": {
					var p = new Player { Id = nextId++, Image = num ("player_image"), Name = str ("player_name"), DeviceId = str ("device_id") };
					players [p.Id] = p;
					return Reply (0, new Dictionary<string, object> { { "player_id", p.Id } });
				}
			case "PrepareGame":
				return Reply (0, Time (now));
			case "CreateGame":
				if (!players.ContainsKey (num ("player_id"))) return Reply (NotFound, null, "unknown player");
				m = new Match {
					Id = nextId++, CreatorId = num ("player_id"), CreatorImage = num ("player_image"), CreatorName = str ("player_name"),
					CreatorLevel = num ("player_level"), Difficulty = num ("difficulty"), SceneId = num ("scene_id"), LevelId = num ("level_id"),
					LevelInfo = str ("level_info"), Bet = num ("bet"), Status = 1, Created = now, Updated = now
				};
				m.CreatorFile = "c" + m.Id;
				m.ChallengerFile = "j" + m.Id;
				matches [m.Id] = m;
				return Reply (0, new Dictionary<string, object> { { "game_id", m.Id }, { "creater_file", m.CreatorFile }, { "create_time", Time (now) } });
			case "GameList": {
					int player = num ("player_id"), count = num ("count");
					// -1 for difficulty, site or the top bet means any.
					var list = matches.Values.Where (x => x.Status == 2 && x.CreatorId != player
						&& (num ("difficulty") < 0 || x.Difficulty == num ("difficulty")) && (num ("scene_id") < 0 || x.SceneId == num ("scene_id"))
						&& x.Bet >= num ("bet_min") && (num ("bet_max") < 0 || x.Bet <= num ("bet_max")))
						.OrderByDescending (x => x.Created).Take (count > 0 ? count : 50)
						.Select (x => new Dictionary<string, object> {
							{ "game_id", x.Id }, { "create_time", Time (x.Created) }, { "creater_image", x.CreatorImage }, { "creater_name", x.CreatorName },
							{ "creater_level", x.CreatorLevel }, { "creater_info", x.CreatorInfo }, { "difficulty", x.Difficulty }, { "scene_id", x.SceneId },
							{ "level_id", x.LevelId }, { "level_info", x.LevelInfo }, { "bet", x.Bet }
						}).ToList ();
					return Reply (0, list);
				}
			case "JoinGame":
				if (!matches.TryGetValue (num ("game_id"), out m)) return Reply (NotFound, null, "no such game");
				if (m.Status != 2 || m.CreatorId == num ("player_id")) return Reply (JoinConflict, null, "game taken");
				m.ChallengerId = num ("player_id");
				m.ChallengerImage = num ("player_image");
				m.ChallengerName = str ("player_name");
				m.ChallengerLevel = num ("player_level");
				m.Status = 4;
				m.Updated = now;
				return Reply (0, new Dictionary<string, object> {
					{ "creater_score", m.CreatorScore }, { "creater_file", m.CreatorFile }, { "challenger_file", m.ChallengerFile }, { "update_time", Time (now) }
				});
			case "ConfirmJoin":
				if (!matches.TryGetValue (num ("game_id"), out m) || m.ChallengerId != num ("player_id")) return Reply (NotFound, null, "no such join");
				if (str ("success") != "true") {
					m.ChallengerId = 0;
					m.Status = 2;
				}
				m.Updated = now;
				return Reply (0, null);
			case "FinishGame":
				if (!matches.TryGetValue (num ("game_id"), out m)) return Reply (NotFound, null, "no such game");
				if (m.CreatorId == num ("player_id") && m.Status == 1) {
					m.CreatorScore = num ("player_score");
					m.CreatorInfo = str ("player_info");
					m.Status = 2;
				} else if (m.ChallengerId == num ("player_id") && m.Status == 4) {
					m.ChallengerScore = num ("player_score");
					m.ChallengerInfo = str ("player_info");
					m.Status = 5;
				} else return Reply (BadRequest, null, "not in this game");
				m.Updated = now;
				return Reply (0, null);
			case "QueryResult": {
					var list = str ("game_ids").Split (',').Select (s => int.TryParse (s, out int id) ? id : 0)
						.Where (matches.ContainsKey).Select (id => matches [id])
						.Select (x => new Dictionary<string, object> {
							{ "game_id", x.Id }, { "bet", x.Bet }, { "creater_score", x.CreatorScore }, { "challenger_score", x.ChallengerScore },
							{ "status", x.Status }, { "challenger_image", x.ChallengerImage }, { "challenger_name", x.ChallengerName },
							{ "challenger_level", x.ChallengerLevel }, { "challenger_info", x.ChallengerInfo }, { "challenger_file", x.ChallengerFile },
							{ "update_time", Time (x.Updated) }
						}).ToList ();
					return Reply (0, list);
				}
			case "CreateRecord": {
					var r = new Record {
						Id = nextId++, LevelId = num ("level_id"), VerCode = num ("ver_code"), Image = num ("player_image"), Name = str ("player_name"),
						Level = num ("player_level"), Info = str ("player_info"), Score = num ("player_score"), Created = now
					};
					r.File = "r" + r.Id;
					records [r.Id] = r;
					return Reply (0, new Dictionary<string, object> { { "record_id", r.Id }, { "player_file", r.File }, { "create_time", Time (now) } });
				}
			case "ConfirmRecord": {
					if (!records.TryGetValue (num ("record_id"), out Record r)) return Reply (NotFound, null, "no such record");
					if (str ("success") == "true") r.Confirmed = true; else records.Remove (r.Id);
					return Reply (0, null);
				}
			case "QueryRecord": {
					int count = num ("count");
					var list = records.Values.Where (r => r.Confirmed && r.LevelId == num ("level_id") && r.VerCode == num ("ver_code"))
						.OrderBy (r => r.Score).Take (count > 0 ? count : 10)
						.Select (r => new Dictionary<string, object> {
							{ "record_id", r.Id }, { "level_id", r.LevelId }, { "ver_code", r.VerCode }, { "player_image", r.Image },
							{ "player_name", r.Name }, { "player_level", r.Level }, { "player_info", r.Info }, { "player_file", r.File },
							{ "player_score", r.Score }, { "create_time", Time (r.Created) }
						}).ToList ();
					return Reply (0, list);
				}
			}
			return Reply (BadRequest, null, "unknown request " + kind);
		}

		/// <summary>The body is the file and the MD5 of the file followed by the security code.</summary>
		string Upload (string fileId, byte[] body)
		{
			if (body.Length < 16) return "ERROR";
			byte[] file = body.Take (body.Length - 16).ToArray ();
			byte[] expected = MD5.HashData (file.Concat (Encoding.UTF8.GetBytes (SecurityCode)).ToArray ());
			if (!expected.SequenceEqual (body.Skip (body.Length - 16))) return "ERROR";
			files [fileId] = file;
			return "SUCCESS";
		}

		string GiftCode (Dictionary<string, string> form)
		{
			string code = form.TryGetValue ("code", out string c) ? c : "";
			if (!giftCodes.TryGetValue (code, out string reward)) return "{\"result\":\"ERROR\",\"des\":\"Invalid code\"}";
			if (!usedGiftCodes.Add (code)) return "{\"result\":\"ERROR\",\"des\":\"Code already used\"}";
			return "{\"result\":\"OK\",\"image\":\"" + reward + "\",\"des\":\"Gift code exchanged\"}";
		}

		string UpdateFile ()
		{
			string entry = UpdateVersion == null ? "" : "<google_iab version=\"" + UpdateVersion + "\" link=\"" + UpdateLink
				+ "\" title_en=\"New version\" title_cn=\"New version\" desc_en=\"Version " + UpdateVersion + " is out.\" desc_cn=\"Version " + UpdateVersion + "\"/>";
			return "<?xml version=\"1.0\" encoding=\"utf-8\"?><update>" + entry + "</update>";
		}
	}

	public static class Program
	{
		/// <summary>dotnet run --project stubs/Server [-- PORT]: runs the stand-in until Ctrl+C.</summary>
		public static void Main (string[] args)
		{
			using (GameServer server = GameServer.Start (args.Length > 0 ? int.Parse (args [0]) : 5080)) {
				Console.WriteLine ("Server stand-in on " + server.Url + ": set STANDIN_SERVER=" + server.Url);
				server.WaitForShutdown ();
			}
		}
	}
}
