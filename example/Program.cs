// The start: plays the engine player's part for the game in src/. It sets the persistent data folder, points the
// game's server URLs at the stand-in server (GAME_SERVER_URL, or a stand-in started in this process on a free
// port), registers the scene table, loads the first scene and steps frames in real time, logging the game's
// Debug lines and each scene load. An argument names another first scene (a debug scene of DebugScenes).
// Standard input gives the player's input, one command a line:
//   tap                  a touch for the next frame
//   click <ObjectName>   an NGUI click on the named active object (dropped while the game has input disabled)
//   wait <seconds>       let that much game time pass before the next command
//   shoot <x> <y>        in battle: a drag from the screen's centre to (x, y) in pixels (0 0 is bottom left),
//                        released there; the ally flies the opposite way, as from a slingshot
//   hit <n>              in battle: the flying ally touches the n-th enemy still on the field (1 the first): the
//                        contact the physics engine would give
//   hit <what> <n>       the same with the n-th weakness, shield, wall, slowfield or item on the field (a wrong
//                        one says what is there)
//   touch <n>            in battle: the flying ally touches the n-th ally (party order, the helper last)
//   bullet ally|enemy <n>  in battle: the first bullet in flight fired at that side touches its n-th pawn
//   type <ObjectName> <text>  typing into the named active input field (the rest of the line; may be empty)
//   drag <From> <To>     NGUI's drag and drop: pressed on From, released over To, which gets OnDrop (a selector
//                        slot's box is said)
//   gui <label>          a click on the debug panel's OnGUI button with that label (line breaks typed as spaces)
//   quit                 stop (the end of the input stops too, once its commands have run)
// There is no physics engine: allies don't move, they only slow down by their drag until they stop.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

public static class Program
{
	const float FrameTime = 1f / 30f;

	public static int Main(string[] args)
	{
		string dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
		string serverUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		if (string.IsNullOrEmpty(serverUrl)) {
			serverUrl = GameServer.Server.Start(FreePort(), Path.Combine(AppContext.BaseDirectory, "Data", "statics.json"));
			Console.WriteLine("[Start] Stand-in server on " + serverUrl);
			// The server in this process forgets its players when the start stops, so by default every run is a
			// first run with new local saves.
			if (string.IsNullOrEmpty(dataPath))
				dataPath = Directory.CreateTempSubdirectory("game-saves-").FullName;
		}
		EngineHost.PersistentDataPath = string.IsNullOrEmpty(dataPath) ? Path.GetFullPath(".savedata") : dataPath;
		EngineHost.ServerUrl = serverUrl;
		Console.WriteLine("[Start] Local saves in " + EngineHost.PersistentDataPath);

		EngineHost.SceneLoaded += name => Console.WriteLine("[Scene] " + name);
		Scenes.Register();

		var commands = new BlockingCollection<string>();
		new Thread(() => {
			string line;
			while ((line = Console.ReadLine()) != null)
				commands.Add(line.Trim());
			commands.CompleteAdding();
		}) { IsBackground = true }.Start();

		EngineHost.LoadScene(args.Length > 0 ? args[0] : Scenes.First);

		float waitUntil = 0f;
		while (true) {
			string command;
			while (Time.time >= waitUntil && commands.TryTake(out command)) {
				if (command == "quit")
					return Stop();
				waitUntil = Apply(command);
			}
			if (commands.IsCompleted && Time.time >= waitUntil)
				return Stop();

			SlowAllies();
			EngineHost.Step(FrameTime);
			Thread.Sleep((int)(FrameTime * 1000f));
		}
	}

	// Runs one input command; answers the game time before which the next command waits.
	static float Apply(string command)
	{
		if (command.Length == 0)
			return 0f;
		Console.WriteLine("> " + command);
		string[] parts = command.Split(new[] { ' ' }, 2);
		switch (parts[0]) {
		case "tap":
			EngineHost.Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));
			break;
		case "click":
			if (parts.Length < 2)
				Console.WriteLine("[Start] click needs an object name");
			else if (!InputEnabled())
				Console.WriteLine("[Start] input is disabled: click dropped");
			else
				EngineHost.Click(parts[1]);
			break;
		case "wait":
			float seconds;
			if (parts.Length == 2 && float.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
				return Time.time + seconds;
			Console.WriteLine("[Start] wait needs a number of seconds");
			break;
		case "shoot":
			string[] point = parts.Length == 2 ? parts[1].Split(' ') : new string[0];
			float x, y;
			if (point.Length == 2 && float.TryParse(point[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out x)
				&& float.TryParse(point[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out y))
				Shoot(new Vector2(x, y));
			else
				Console.WriteLine("[Start] shoot needs a screen point: shoot <x> <y>");
			break;
		case "hit":
		case "touch":
			int n;
			string[] what = parts.Length == 2 ? parts[1].Split(' ') : new string[0];
			if (parts.Length == 2 && int.TryParse(parts[1], out n))
				Hit(n, parts[0] == "touch");
			else if (parts[0] == "hit" && what.Length == 2 && int.TryParse(what[1], out n))
				HitOnField(what[0], n);
			else
				Console.WriteLine("[Start] " + parts[0] + " needs a number: " + parts[0] + " <n>" + (parts[0] == "hit" ? ", hit weakness|shield|wall|slowfield|item <n>" : ""));
			break;
		case "bullet":
			string[] side = parts.Length == 2 ? parts[1].Split(' ') : new string[0];
			int pawn;
			if (side.Length == 2 && (side[0] == "ally" || side[0] == "enemy") && int.TryParse(side[1], out pawn))
				Bullet(side[0] == "ally", pawn);
			else
				Console.WriteLine("[Start] bullet needs a side and a number: bullet ally|enemy <n>");
			break;
		case "type":
		case "drag":
			string[] names = parts.Length == 2 ? parts[1].Split(new[] { ' ' }, 2) : new string[0];
			if (names.Length == 0 || (parts[0] == "drag" && names.Length < 2))
				Console.WriteLine("[Start] type <ObjectName> <text>, drag <FromObject> <ToObject>");
			else if (!InputEnabled())
				Console.WriteLine("[Start] input is disabled: " + parts[0] + " dropped");
			else if (parts[0] == "type" ? !Type(names[0], names.Length == 2 ? names[1] : "") : !Drag(names[0], names[1]))
				Console.WriteLine("[Start] " + parts[0] + " dropped (no such active object, no input field, or no drag from it)");
			GameObject from = parts[0] == "drag" && names.Length == 2 ? GameObject.Find(names[0]) : null;
			if (from != null && from.GetComponent<MonsterDataForContainer>() != null)
				Console.WriteLine("[Start] " + names[0] + " shows box " + from.GetComponent<MonsterDataForContainer>().boxId);
			break;
		case "gui":
			if (parts.Length < 2)
				Console.WriteLine("[Start] gui needs a button's label");
			else
				EngineHost.ClickGUI(parts[1]);
			break;
		default:
			Console.WriteLine("[Start] unknown command (tap, click <ObjectName>, wait <seconds>, shoot <x> <y>, hit <n>, hit <what> <n>, touch <n>, bullet ally|enemy <n>, type <ObjectName> <text>, drag <From> <To>, gui <label>, quit)");
			break;
		}
		return 0f;
	}

	// The drag as NGUI and Input give it to InputEvents (NGUI's fall-through object when nothing else is touched):
	// pressed at the centre, moved to the point for a frame, released.
	static void Shoot(Vector2 point)
	{
		GameObject input = UICamera.fallThrough;
		if (input == null || !input.GetComponent<InputEvents>().canMove) {
			Console.WriteLine("[Start] no ally is waiting for a shot");
			return;
		}
		EngineHost.Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));
		EngineHost.Step(FrameTime);
		input.SendMessage("OnPress");
		EngineHost.Tap(point);
		EngineHost.Step(FrameTime);
		input.SendMessage("OnPress");
		// The ally takes off a frame after the release.
		Rigidbody ally = InputEvents.Instance.currentPlayerMonster.rigidbody;
		EngineHost.RunUntil(() => ally.velocity != Vector3.zero, 0.5f);
	}

	// The ally in flight; null, said, when there is none.
	static PlayerPawn Flying()
	{
		PlayerPawn flying = InputEvents.Instance == null ? null : InputEvents.Instance.currentPlayerMonster.GetComponent<PlayerPawn>();
		if (flying != null && flying.rigidbody.velocity != Vector3.zero)
			return flying;
		Console.WriteLine("[Start] no ally is flying");
		return null;
	}

	// The flying ally touching the n-th enemy still on the field, or the n-th ally.
	static void Hit(int n, bool ally)
	{
		PlayerPawn flying = Flying();
		if (flying == null)
			return;
		BasePawn pawn = Pawn(ally, n);
		if (pawn == flying)
			Console.WriteLine("[Start] ally " + n + " is the flying one");
		if (pawn == null || pawn == flying)
			return;
		Touch(flying, pawn.gameObject);
		Console.WriteLine("[Start] " + (ally ? "ally " : "enemy ") + n + ": " + pawn.health + " HP left");
	}

	// The n-th ally (party order) or enemy still on the field; null, said, when there is none.
	static BasePawn Pawn(bool ally, int n)
	{
		int count = ally ? TurnManager.Instance.GetAllPlayerPawns().Count : TurnManager.Instance.enemyPawns.Count;
		if (n >= 1 && n <= count)
			return ally ? (BasePawn)TurnManager.Instance.GetAllPlayerPawns()[n - 1] : TurnManager.Instance.enemyPawns[n - 1];
		Console.WriteLine("[Start] " + (ally ? "allies: " : "enemies on the field: ") + count);
		return null;
	}

	// The tags the battle code tells the rest of the field by; an item is a pickup.
	static readonly Dictionary<string, string> FieldTags = new Dictionary<string, string> {
		{ "weakness", "Weakness" }, { "shield", "Shield" }, { "wall", "Barrier" }, { "slowfield", "SlowField" }, { "item", null } };

	// The colliders of that kind on the field, in the order they came.
	static List<Collider> OnField(string kind)
	{
		var found = new List<Collider>();
		foreach (Collider c in UnityEngine.Object.FindObjectsOfType<Collider>())
			if (c.enabled && (FieldTags[kind] == null ? c.GetComponent<BattleItemPickup>() != null : c.CompareTag(FieldTags[kind])))
				found.Add(c);
		return found;
	}

	// The flying ally touching the n-th weakness, shield, wall, slow field or item on the field. A wall meets the
	// ally's solid collider, a slow field or an item is a trigger that the ally's trigger feels too, a weakness or a
	// shield is touched as an enemy is.
	public static void HitOnField(string kind, int n)
	{
		PlayerPawn flying = Flying();
		if (flying == null)
			return;
		List<Collider> found = FieldTags.ContainsKey(kind) ? OnField(kind) : new List<Collider>();
		if (n < 1 || n > found.Count) {
			string field = TurnManager.Instance.enemyPawns.Count + " enemies";
			foreach (string what in FieldTags.Keys)
				field += ", " + OnField(what).Count + " " + what;
			Console.WriteLine("[Start] on the field: " + field);
			return;
		}
		GameObject other = found[n - 1].gameObject;
		if (kind == "wall")
			flying.attackCollider.SendMessage("OnCollisionEnter", new Collision(other, flying.transform.position));
		else if (kind == "slowfield" || kind == "item") {
			other.SendMessage("OnTriggerEnter", flying.collider);
			flying.attackTrigger.SendMessage("OnTriggerEnter", found[n - 1]);
		}
		else
			Touch(flying, other);
		BasePawn pawn = other.GetComponent<EnemyWeaknessPawn>() != null ? other.GetComponent<EnemyWeaknessPawn>().owner : other.GetComponent<BasePawn>();
		Console.WriteLine("[Start] " + kind + " " + n + " (" + other.name + "): " + (pawn != null ? pawn.health + " HP left, " : "") + "the party "
			+ PlayerHealth.Instance.playerHealth + " HP, the ally's speed " + flying.rigidbody.velocity.magnitude.ToString("0.0"));
	}

	// The flying ally touching another object: a bouncing ally's collider, a penetrating one's trigger. An enemy
	// touched is inside the strike's helper too, a sphere a little wider than the ally, while that is out.
	public static void Touch(PlayerPawn ally, GameObject other)
	{
		if (ally.strikeActiveSkillHelper.gameObject.activeSelf && other.GetComponent<EnemyPawn>() != null)
			ally.strikeActiveSkillHelper.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
		if (ally.IsPenetrate)
			ally.attackTrigger.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
		else
			ally.attackCollider.SendMessage("OnCollisionEnter", new Collision(other, other.transform.position));
	}

	// The first bullet in flight fired at that side touching its n-th pawn. The party's bullets are on its layers or
	// tagged "Player"; the physics engine's layers keep a side's bullets off its own pawns.
	public static bool Bullet(bool atAlly, int n)
	{
		BasePawn pawn = Pawn(atAlly, n);
		if (pawn == null)
			return false;
		foreach (BaseBullet bullet in UnityEngine.Object.FindObjectsOfType<BaseBullet>()) {
			bool party = bullet.CompareTag("Player") || bullet.gameObject.layer == LayerMask.NameToLayer("Player") || bullet.gameObject.layer == LayerMask.NameToLayer("PlayerPenetrate");
			if (party != atAlly && bullet.collider.enabled) {
				bullet.SendMessage("OnTriggerEnter", pawn.collider);
				Console.WriteLine("[Start] " + (atAlly ? "the party: " + PlayerHealth.Instance.playerHealth : "enemy " + n + ": " + pawn.health) + " HP left");
				return true;
			}
		}
		Console.WriteLine("[Start] no bullet in flight is fired at the " + (atAlly ? "allies" : "enemies"));
		return false;
	}

	// Typing into the named active input field.
	public static bool Type(string name, string text)
	{
		GameObject field = GameObject.Find(name);
		return field != null && UICamera.Type(field, text);
	}

	// A drag from one named active object released over another.
	public static bool Drag(string from, string to)
	{
		GameObject dragged = GameObject.Find(from), target = GameObject.Find(to);
		return dragged != null && target != null && UICamera.Drag(dragged, target);
	}

	// The physics engine's linear drag on the flying allies.
	static void SlowAllies()
	{
		foreach (PlayerPawn ally in UnityEngine.Object.FindObjectsOfType<PlayerPawn>())
			ally.rigidbody.velocity = ally.rigidbody.velocity * (1f / (1f + FrameTime * ally.rigidbody.drag));
	}

	// NGUI's cameras deliver clicks; with every one of them turned off (SceneManager.DisableAllInput) none arrives.
	public static bool InputEnabled()
	{
		UICamera[] cameras = UnityEngine.Object.FindObjectsOfType<UICamera>();
		if (cameras.Length == 0)
			return true;
		foreach (UICamera camera in cameras)
			if (camera.enabled)
				return true;
		return false;
	}

	static int Stop()
	{
		GameServer.Server.Stop();
		return 0;
	}

	static int FreePort()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}
}
