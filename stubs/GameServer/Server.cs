// Stand-in for the game's own server (https://api.game-server.example/v1/...) and its content server
// (https://bundles.example/bundle/android/v4.5/..., see Content.cs). It is NOT the real server: it does no
// authentication (the App-key / App-secret / Device-type headers are not checked), keeps players in memory while it
// runs, and answers in the shapes the client reads (JOBS.md section 3, CONTEXT.md "The stand-in server <-> DBManager").
// Errors are HTTP status codes. Mode "maintenance" answers 503 with START-AT/END-AT to every /v1 request; mode
// "outdated" answers 401 to GET /v1/statics; mode "bundle-error" answers 500 to the first bundle of the content list;
// mode "player-refused" answers a player creation with a body status 400 (HTTP 200) and creates no player.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;

namespace GameServer
{
	public static partial class Server
	{
		// null, "maintenance", "outdated", "bundle-error" or "player-refused"; tests set it when running the server
		// in-process.
		public static string Mode = NullIfEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_MODE"));

		const int StaminaCooldownSeconds = 180;	// Constants.staminaCooldown

		static readonly object gate = new object();
		static HttpListener listener;
		static Thread thread;
		static string staticsText;
		static JsonNode statics;
		static Dictionary<int, JsonObject> players = new Dictionary<int, JsonObject>();
		static Dictionary<int, List<int>> friends = new Dictionary<int, List<int>>();
		static Dictionary<int, List<int>> requests = new Dictionary<int, List<int>>();
		static int nextPlayerId = 1;
		static int nextRecordId = 1;	// ally boxes, parties, messages, owned items, stages: unique per server

		// Starts a fresh server (no players) on http://127.0.0.1:{port}/ and returns that base URL.
		public static string Start(int port, string staticsPath)
		{
			Stop();
			lock (gate)
			{
				staticsText = File.ReadAllText(staticsPath);
				statics = JsonNode.Parse(staticsText, null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
				players = new Dictionary<int, JsonObject>();
				friends = new Dictionary<int, List<int>>();
				requests = new Dictionary<int, List<int>>();
				nextPlayerId = 1;
				nextRecordId = 1;
			}
			string url = "http://127.0.0.1:" + port + "/";
			HttpListener l = new HttpListener();
			l.Prefixes.Add(url);
			l.Start();
			listener = l;
			thread = new Thread(() => Serve(l)) { IsBackground = true, Name = "GameServer" };
			thread.Start();
			return url;
		}

		public static void Stop()
		{
			HttpListener l = listener;
			listener = null;
			if (l == null)
				return;
			l.Close();
			thread?.Join(2000);
			thread = null;
		}

		static void Serve(HttpListener l)
		{
			while (true)
			{
				HttpListenerContext ctx;
				try { ctx = l.GetContext(); }
				catch (Exception) { return; }
				try
				{
					lock (gate)
						Handle(ctx);
				}
				catch (HttpError e) { Send(ctx, e.Code, ErrorBody(e.Code, e.Message), "application/json"); }
				catch (Exception e) { Send(ctx, 500, ErrorBody(500, e.Message), "application/json"); }
			}
		}

		class HttpError : Exception
		{
			public readonly int Code;
			public HttpError(int code, string message) : base(message) { Code = code; }
		}

		static HttpError Fail(int code, string message) { return new HttpError(code, message); }

		static string ErrorBody(int code, string message)
		{
			return new JsonObject { ["status"] = code, ["message"] = message }.ToJsonString();
		}

		static void Send(HttpListenerContext ctx, int code, string body, string contentType)
		{
			try
			{
				byte[] bytes = Encoding.UTF8.GetBytes(body);
				ctx.Response.StatusCode = code;
				ctx.Response.ContentType = contentType;
				ctx.Response.ContentLength64 = bytes.Length;
				ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
				ctx.Response.Close();
			}
			catch (Exception) { }
		}

		static void Handle(HttpListenerContext ctx)
		{
			string method = ctx.Request.HttpMethod;
			string[] s = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).Split('/', StringSplitOptions.RemoveEmptyEntries);
			string body;
			using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd();

			if (s.Length > 0 && s[0] == "bundle")
			{
				string type;
				string text = Content(method, s, out type);
				Send(ctx, 200, text, type);
				return;
			}
			if (s.Length < 2 || s[0] != "v1")
				throw Fail(404, "Not found");
			if (Mode == "maintenance")
			{
				DateTime now = DateTime.Now;
				ctx.Response.AddHeader("START-AT", Stamp(now));
				ctx.Response.AddHeader("END-AT", Stamp(now.AddHours(2)));
				throw Fail(503, "Server under maintenance");
			}
			Send(ctx, 200, Api(method, s, body), "application/json");
		}

		static string Api(string method, string[] s, string body)
		{
			bool get = method == "GET", post = method == "POST";
			int id = 0;
			if (s.Length > 2 && !int.TryParse(s[2], out id))
				throw Fail(404, "Not found");

			if (s[1] == "statics" && s.Length == 2 && get)
			{
				if (Mode == "outdated")
					throw Fail(401, "Client outdated");
				return staticsText;
			}
			if (s[1] == "events" && s.Length == 2 && get)	// test route (NetworkTest)
				return (statics["events"] ?? new JsonArray()).ToJsonString();
			if (s[1] == "players" && s.Length == 2 && post)
				return Mode == "player-refused" ? ErrorBody(400, "Player not created") : CreatePlayer(ParseObject(body));
			if (s[1] == "helpers" && s.Length == 3 && get)
				return Helpers(Player(id), id);
			if (s[1] == "helpers" && s.Length == 4 && s[3] == "rewards" && post)
				return HelperRewards(id, body);
			if (s[1] != "players" || s.Length < 3)
				throw Fail(404, "Not found");

			JsonObject p = Player(id);
			string action = s.Length > 3 ? s[3] : null;
			if (s.Length > 4)
				throw Fail(404, "Not found");
			if (action == null && get)
				return Output(id);
			if (action == null && post)
			{
				JsonObject updated = (JsonObject)p.DeepClone();
				Apply(updated, id, ParseObject(body));
				players[id] = updated;
				return Output(id);
			}
			if (action == "refill_stamina" && (get || post))
				return RefillStamina(p);
			if (!post && !(action == "messages" && get))
				throw Fail(405, "Method not allowed");
			switch (action)
			{
				case "use_stamina":
					return UseStamina(p, ParseObject(body));
				case "friend_requests":
					foreach (int other in Ids(body, "friend_requests"))
					{
						if (other != id && players.ContainsKey(other) && !friends[id].Contains(other) && !requests[id].Contains(other))
							requests[id].Add(other);
					}
					return "{}";
				case "friends":
					foreach (int other in Ids(body, "friends"))
					{
						requests[id].Remove(other);
						if (other == id || !players.ContainsKey(other))
							continue;
						requests[other].Remove(id);
						if (!friends[id].Contains(other))
							friends[id].Add(other);
						if (!friends[other].Contains(id))
							friends[other].Add(id);
					}
					return Output(id);
				case "reject_requests":
					foreach (int other in Ids(body, "friend_requests"))
						requests[id].Remove(other);
					return Output(id);
				case "delete_friends":
					foreach (int other in Ids(body, "friends"))
					{
						friends[id].Remove(other);
						if (friends.ContainsKey(other))
							friends[other].Remove(id);
					}
					return Output(id);
				case "delete_messages":
					RemoveById(p["messages"].AsArray(), Ids(body, "messages"));
					return Output(id);
				// Test routes (NetworkTest): messages, claim_rewards, stages_completed, missions.
				case "messages":
					if (get)
						return new JsonObject { ["messages"] = p["messages"].DeepClone() }.ToJsonString();
					if (body.TrimStart().StartsWith("{"))
						ReplaceById(p["messages"].AsArray(), Arr(ParseObject(body)["messages"]));
					else
						RemoveById(p["messages"].AsArray(), Ids(body, "messages"));
					return Output(id);
				case "claim_rewards":
					List<int> claimed = Ids(body, "messages");
					foreach (JsonNode m in p["messages"].AsArray())
					{
						if (claimed.Contains(Int(m["id"])))
							m["is_claimed"] = true;
					}
					return Output(id);
				case "stages_completed":
					p["stages_completed"] = WithIds(Arr(ParseObject(body)["stages_completed"]), id);
					return Output(id);
				case "missions":
					JsonObject mission = ParseObject(body)["missions"] as JsonObject ?? new JsonObject();
					foreach (KeyValuePair<string, JsonNode> kv in mission)
					{
						if (kv.Key != "id")
							p["mission"][kv.Key] = kv.Value?.DeepClone();
					}
					return Output(id);
			}
			throw Fail(404, "Not found");
		}

		#region Players
		static JsonObject Player(int id)
		{
			JsonObject p;
			if (!players.TryGetValue(id, out p))
				throw Fail(404, "Player " + id + " not found");
			return p;
		}

		// The stored player plus the friend and request lists, built from those players now.
		static string Output(int id)
		{
			JsonObject o = (JsonObject)players[id].DeepClone();
			o["friends"] = new JsonArray(friends[id].Where(players.ContainsKey).Select(f => (JsonNode)FriendEntry(f)).ToArray());
			o["friend_requests"] = new JsonArray(requests[id].Where(players.ContainsKey).Select(f => (JsonNode)FriendEntry(f)).ToArray());
			return o.ToJsonString();
		}

		static string CreatePlayer(JsonObject posted)
		{
			int id = nextPlayerId++;
			string now = Stamp(DateTime.Now);
			JsonArray owned = new JsonArray();
			foreach (JsonNode item in Arr(statics["evolution_items"]))
				owned.Add(new JsonObject { ["id"] = nextRecordId++, ["amount"] = 0, ["player_id"] = id, ["evolution_item_id"] = Int(item["id"]) });
			JsonObject p = new JsonObject
			{
				["id"] = id, ["nickname"] = "", ["level"] = 1, ["experience"] = 0, ["experience_to_level_up"] = 0,
				["stamina_points"] = 0, ["max_stamina_points"] = 0, ["stamina_time_stamp"] = now, ["login_time"] = now,
				["gold"] = 0, ["magic_stones"] = 0, ["friend_points"] = 0, ["max_friend_points"] = 0,
				["device_token"] = "", ["device_type"] = 0, ["time_zone"] = 500, ["ally_box_capacity"] = 50,
				["ally_boxes"] = new JsonArray(), ["parties"] = new JsonArray(), ["owned_evolution_items"] = owned,
				["mission"] = new JsonObject { ["id"] = id, ["activated"] = new JsonArray(Arr(statics["missions"]).Select(m => (JsonNode)Int(m["id"])).ToArray()), ["completed"] = new JsonArray(), ["claimed"] = new JsonArray() },
				["stages_completed"] = new JsonArray(),
				["messages"] = new JsonArray(new JsonObject
				{
					["id"] = nextRecordId++, ["title"] = "Welcome", ["body"] = "Welcome! Here are some magic stones to start with.",
					["reward_type"] = "MagicStone", ["reward_id"] = 0, ["reward_amount"] = 5, ["is_claimed"] = false, ["has_reward"] = true
				}),
			};
			players[id] = p;
			friends[id] = new List<int>();
			requests[id] = new List<int>();
			Apply(p, id, posted);

			// Parties: monster_box_id holds SERVER ally box ids (the `id` of entries in ally_boxes), not list indexes.
			// They stay valid when other boxes are added or removed; the client's "box id" is that server id, and
			// DBManager.GetAllyBoxListIndexFromBoxId / GetUpdatedBoxId map it to the index in ally_boxes (rebuilt by
			// UpdateBoxId after each change). TeamUpManager, QuestPartyInstance (reads exactly three entries),
			// AssetManager.CollectRequiredBattleAssets and QuestRewards read these ids as box ids, and
			// UpdatePlayerDataForTeamUp posts them back unchanged. A new player's five parties all hold the first
			// three ally boxes (the leader and the two picked monsters).
			JsonArray parties = p["parties"].AsArray();
			if (parties.Count == 0)
			{
				JsonArray boxes = p["ally_boxes"].AsArray();
				for (int i = 0; i < 5; i++)
				{
					JsonArray boxIds = new JsonArray(boxes.Take(3).Select(b => (JsonNode)Int(b["id"])).ToArray());
					parties.Add(new JsonObject { ["id"] = nextRecordId++, ["player_id"] = id, ["monster_box_id"] = boxIds });
				}
			}
			return Output(id);
		}

		// A partial update: totals replace values; ally boxes and messages are merged by id; the other lists and
		// the mission record replace the stored ones. Friends are only changed by their own routes.
		static void Apply(JsonObject p, int id, JsonObject posted)
		{
			foreach (KeyValuePair<string, JsonNode> kv in posted)
			{
				switch (kv.Key)
				{
					case "id":
					case "status":
					case "friends":
					case "friend_requests":
						break;
					case "ally_boxes":
						UpdateBoxes(p["ally_boxes"].AsArray(), Arr(kv.Value));
						break;
					case "messages":
						ReplaceById(p["messages"].AsArray(), Arr(kv.Value));
						break;
					case "owned_evolution_items":
					case "stages_completed":
						p[kv.Key] = WithIds(Arr(kv.Value), id);
						break;
					default:
						p[kv.Key] = kv.Value?.DeepClone();
						break;
				}
			}
		}

		static void UpdateBoxes(JsonArray boxes, IEnumerable<JsonNode> posted)
		{
			foreach (JsonNode n in posted)
			{
				int boxId = Int(n["id"]);
				int index = IndexOfId(boxes, boxId);
				if (Int(n["is_destroy"]) != 0)
				{
					if (index >= 0)
						boxes.RemoveAt(index);
				}
				else if (boxId == -1)
				{
					JsonObject box = new JsonObject
					{
						["id"] = nextRecordId++, ["monster_id"] = 0, ["current_level"] = 1, ["current_exp"] = 0, ["extra_hp"] = 0,
						["extra_attack"] = 0, ["extra_speed"] = 0, ["extra_luck"] = 0, ["obtained_timestamp"] = Stamp(DateTime.Now), ["is_lock"] = false
					};
					foreach (KeyValuePair<string, JsonNode> kv in n.AsObject())
					{
						if (kv.Key != "id")
							box[kv.Key] = kv.Value?.DeepClone();
					}
					boxes.Add(box);
				}
				else if (index >= 0)
				{
					boxes[index] = n.DeepClone();
				}
			}
		}

		// Entries with an id already stored replace it; entries without one (id missing, 0 or -1) are added.
		static void ReplaceById(JsonArray list, IEnumerable<JsonNode> posted)
		{
			foreach (JsonNode entry in posted)
			{
				JsonObject n = (JsonObject)entry.DeepClone();
				if (Int(n["id"]) <= 0)
					n["id"] = nextRecordId++;
				int index = IndexOfId(list, Int(n["id"]));
				if (index >= 0)
					list[index] = n;
				else
					list.Add(n);
			}
		}

		static JsonArray WithIds(IEnumerable<JsonNode> posted, int playerId)
		{
			JsonArray result = new JsonArray();
			foreach (JsonNode n in posted)
			{
				JsonObject o = (JsonObject)n.DeepClone();
				if (Int(o["id"]) <= 0)
					o["id"] = nextRecordId++;
				o["player_id"] = playerId;
				result.Add(o);
			}
			return result;
		}

		static void RemoveById(JsonArray list, List<int> ids)
		{
			for (int i = list.Count - 1; i >= 0; i--)
			{
				if (ids.Contains(Int(list[i]["id"])))
					list.RemoveAt(i);
			}
		}

		static int IndexOfId(JsonArray list, int id)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (Int(list[i]["id"]) == id)
					return i;
			}
			return -1;
		}

		// The first monster of party 0 (or the first ally box).
		static JsonObject Leader(JsonObject p)
		{
			JsonArray boxes = p["ally_boxes"].AsArray();
			JsonArray party = Arr(p["parties"]).FirstOrDefault()?["monster_box_id"] as JsonArray;
			int index = party != null && party.Count > 0 ? IndexOfId(boxes, Int(party[0])) : -1;
			return (index >= 0 ? boxes[index] : boxes.FirstOrDefault()) as JsonObject;
		}

		static JsonObject FriendEntry(int id)
		{
			JsonObject p = players[id];
			JsonObject box = Leader(p);
			return new JsonObject
			{
				["id"] = id, ["nickname"] = p["nickname"]?.DeepClone(), ["level"] = Int(p["level"]),
				["monster_id"] = box == null ? 0 : Int(box["monster_id"]), ["monster_level"] = box == null ? 1 : Int(box["current_level"]),
				["login_time"] = p["login_time"]?.DeepClone()
			};
		}
		#endregion

		#region Stamina
		// stamina_points holds the value at stamina_time_stamp; one point comes back every 180 s up to the maximum.
		static string UseStamina(JsonObject p, JsonObject posted)
		{
			JsonObject quest = FindQuest(Int(posted["quest_id"]), (string)posted["quest_type"]);
			if (quest == null)
				throw Fail(404, "Quest not found");
			int cost = Int(quest["cost"]);
			int max = Int(p["max_stamina_points"]);
			int stored = Int(p["stamina_points"]);
			DateTime now = DateTime.Now;
			DateTime since;
			if (!DateTime.TryParseExact((string)p["stamina_time_stamp"], "yyyyMMddHHmmssfff", CultureInfo.InvariantCulture, DateTimeStyles.None, out since) || since > now)
				since = now;
			int gained = (int)((now - since).TotalSeconds / StaminaCooldownSeconds);
			int current = Math.Max(stored, Math.Min(max, stored + gained));
			since = current >= max ? now : since.AddSeconds(gained * StaminaCooldownSeconds);
			// The client reads a body status other than 200 as "not enough stamina" (MapManager.PlayerDataUpdateSuccess).
			if (cost > current)
				return new JsonObject { ["status"] = 403, ["message"] = "Not enough stamina" }.ToJsonString();
			p["stamina_points"] = current - cost;
			p["stamina_time_stamp"] = Stamp(since);
			return new JsonObject { ["status"] = 200, ["stamina_points"] = current - cost, ["stamina_time_stamp"] = Stamp(since) }.ToJsonString();
		}

		static string RefillStamina(JsonObject p)
		{
			int stones = Int(p["magic_stones"]);
			if (stones < 1)
				throw Fail(403, "Not enough magic stones");
			p["magic_stones"] = stones - 1;
			p["stamina_points"] = Int(p["max_stamina_points"]);
			p["stamina_time_stamp"] = Stamp(DateTime.Now);
			return new JsonObject { ["stamina_points"] = p["stamina_points"].DeepClone(), ["stamina_time_stamp"] = p["stamina_time_stamp"].DeepClone() }.ToJsonString();
		}

		// quest_type "quest_data" looks in areas[].quests, "event_data" in events[].quests.
		static JsonObject FindQuest(int questId, string questType)
		{
			foreach (string key in new[] { "areas", "events" })
			{
				if ((questType == "quest_data" && key == "events") || (questType == "event_data" && key == "areas"))
					continue;
				foreach (JsonNode group in Arr(statics[key]))
				{
					foreach (JsonNode quest in Arr(group["quests"]))
					{
						if (Int(quest["id"]) == questId)
							return quest.AsObject();
					}
				}
			}
			return null;
		}
		#endregion

		#region Helpers
		// Friends first, then up to ten other players. With nobody else on the server, one stand-in helper
		// (player_id 0, the first monster of the static tables) is listed so that a battle can still start.
		static string Helpers(JsonObject me, int id)
		{
			JsonArray list = new JsonArray();
			IEnumerable<int> others = players.Keys.Where(k => k != id && !friends[id].Contains(k)).Take(10);
			foreach (int other in friends[id].Where(players.ContainsKey).Concat(others))
			{
				JsonObject p = players[other];
				JsonObject box = Leader(p) ?? new JsonObject();
				list.Add(HelperEntry(other, (string)p["nickname"], Int(p["level"]), friends[id].Contains(other), box));
			}
			if (list.Count == 0)
			{
				JsonObject box = new JsonObject { ["monster_id"] = Int(Arr(statics["monsters"]).FirstOrDefault()?["id"]), ["current_level"] = 1 };
				list.Add(HelperEntry(0, "Helper", 1, false, box));
			}
			return new JsonObject { ["helpers"] = list }.ToJsonString();
		}

		static JsonObject HelperEntry(int playerId, string name, int level, bool isFriend, JsonObject box)
		{
			return new JsonObject
			{
				["player_id"] = playerId, ["player_name"] = name, ["current_level"] = level, ["is_friend"] = isFriend,
				["monster_id"] = Int(box["monster_id"]), ["monster_level"] = Math.Max(1, Int(box["current_level"])),
				["extra_hp"] = Int(box["extra_hp"]), ["extra_attack"] = Int(box["extra_attack"]),
				["extra_speed"] = Int(box["extra_speed"]), ["extra_luck"] = Int(box["extra_luck"])
			};
		}

		// The helper's owner gets friend points (10 from a friend, 5 otherwise, up to his maximum). Always answers {}:
		// the client retries this request forever on any error.
		static string HelperRewards(int id, string body)
		{
			JsonObject posted;
			try { posted = ParseObject(body); }
			catch (HttpError) { return "{}"; }
			foreach (JsonNode h in Arr(posted["helpers"]))
			{
				int helper = Int(h?["id"]);
				JsonObject p;
				if (helper == id || !players.TryGetValue(helper, out p))
					continue;
				int points = Int(p["friend_points"]) + (friends.ContainsKey(id) && friends[id].Contains(helper) ? 10 : 5);
				int max = Int(p["max_friend_points"]);
				p["friend_points"] = max > 0 ? Math.Min(points, max) : points;
			}
			return "{}";
		}
		#endregion

		#region JSON helpers
		static JsonObject ParseObject(string body)
		{
			try
			{
				JsonObject o = JsonNode.Parse(body) as JsonObject;
				if (o != null)
					return o;
			}
			catch (JsonException) { }
			throw Fail(400, "Body is not a JSON object");
		}

		static IEnumerable<JsonNode> Arr(JsonNode node)
		{
			return node is JsonArray a ? a.Where(n => n != null) : Enumerable.Empty<JsonNode>();
		}

		static int Int(JsonNode n)
		{
			if (n == null)
				return 0;
			switch (n.GetValueKind())
			{
				case JsonValueKind.Number:
					return (int)double.Parse(n.ToJsonString(), CultureInfo.InvariantCulture);
				case JsonValueKind.String:
					int i;
					int.TryParse(n.GetValue<string>(), out i);
					return i;
				case JsonValueKind.True:
					return 1;
				default:
					return 0;
			}
		}

		// The id list under `key` of a JSON body ({"key":[1,2]}) or of a form body (key[]=1&key[]=2, urlencoded or
		// multipart, as the test scripts post them).
		static List<int> Ids(string body, string key)
		{
			if (body.TrimStart().StartsWith("{"))
				return Arr(ParseObject(body)[key]).Select(Int).ToList();
			string escaped = Regex.Escape(key);
			MatchCollection form = Regex.Matches(body, "(?:^|&)" + escaped + "(?:\\[\\]|%5B%5D)?=(-?\\d+)");
			MatchCollection multipart = Regex.Matches(body, "name=\"" + escaped + "(?:\\[\\])?\"\\s*\\r?\\n\\r?\\n(-?\\d+)");
			return form.Concat(multipart).Select(m => int.Parse(m.Groups[1].Value)).ToList();
		}

		static string Stamp(DateTime time)
		{
			return time.ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture);
		}

		static string NullIfEmpty(string value)
		{
			return string.IsNullOrEmpty(value) ? null : value;
		}
		#endregion
	}
}
