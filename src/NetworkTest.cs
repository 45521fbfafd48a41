/*
 * Provides an on-screen panel of buttons, each starting a coroutine that sends one hand-built
 * request to the game's REST endpoints. Each coroutine then logs the URL and either the error or
 * the response body. Awake fills the shared header dictionary before any button can be pressed.
 * Request bodies are either WWWForm fields or JSON text encoded to UTF-8 bytes, and most URLs are
 * baseUrl joined with one of the path fields set in the inspector. Nothing read from a response is
 * kept; results appear only in the log.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Text;
using System;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;

public class NetworkTest : MonoBehaviour {

	/// <summary>
	/// Prefix joined to the relative path fields by plain string concatenation, so any separator
	/// between them must come from the values themselves.
	/// </summary>
	public string baseUrl = string.Empty;
	public string getObjectUrl = string.Empty;
	public string postObjectUrl = string.Empty;
	public string postCreatePlayerUrl = "v1/players";

	public string postFriendRequestUrl = string.Empty;
	public string postFriendConfirmUrl = string.Empty;
	public string postFriendDeleteUrl = string.Empty;
	public string postFriendRequestRejectUrl;

	/// <summary>
	/// These default paths share the same fixed players/2 segment, so message, stage and mission
	/// requests all go to that one player resource unless changed in the inspector.
	/// </summary>
	public string postMessagesUrl = "v1/players/2/messages";
	public string postClaimRewardMessagesUrl = "v1/players/2/claim_rewards";
	public string getMessagesUrl = "v1/players/2/messages";
	public string postDeleteMessageUrl = "v1/players/2/messages";

	public string postStageCompletedUrl = "v1/players/2/stages_completed";

	public string postMissionUrl = "v1/players/2/missions";

	public string getEventsUrl = "v1/events";

	public string getStaticUrl = "v1/statics";

	/// <summary>
	/// Word pieces that PostPlayerData joins, one from each list with no separator, into a random
	/// nickname; the first entries of both lists give "Saykyll".
	/// </summary>
	public List<string> firstName 	= new List<string>{"Say", "Merd", "Muk", "Zek", "Ace", "Pols", "Gian", "Tymp", "Styp", "Craz", "Astor", "Jimme", "Kolea", "Night", "Acze", "Lokm", "Azmon", "Graom", "Lpoas", "Timah", "Datuk", "JuNm", "Perti"};
	public List<string> lastName 	= new List<string>{"kyll", "lian", "mians", "juror", "manne", "kill", "naryt", "le", "eroal", "eeee", "ians", "kimel", "roars", "shade", "ma", "ente", "itta", "auls", "isis", "tipus", "kiane", "orem", "nents"};

	public JsonData data; 

	/// <summary>
	/// Shared request headers. Download, PostUpdate and PostMessage pass this dictionary, while
	/// methods that declare a local headers Hashtable shadow it and do not send these entries.
	/// </summary>
	private Dictionary<string, string> headers = new Dictionary<string, string>();

	// Use this for initialization
	void Awake () {
		// Awake runs before the first OnGUI, so these entries are in place before any request can
		// start.
		headers["Content-Type"] = "application/json";
		headers["Accept"] = "application/json";
		headers["App-key"] = "YOUR_APP_KEY";
		headers["App-secret"] = "YOUR_APP_SECRET";
	}

	/// <summary>
	/// The method argument selects between postObjectUrl and getObjectUrl; both branches send no
	/// request body.
	/// </summary>
	IEnumerator Download(string method) {
		
		WWWForm form = new WWWForm();
		form.AddField("create", 1);

		Debug.Log(method);
		WWW dload;
		if (method == "POST") {
			dload = new WWW(baseUrl + postObjectUrl, null, headers);
		} else {
			dload = new WWW(baseUrl + getObjectUrl, null, headers);
		}


		// Suspends the coroutine until the request finishes; error is non-null on failure, and
		// otherwise text holds the response body.
		yield return dload;

		Debug.Log(dload.url);

		if (dload.error != null) {
			Debug.Log(dload.error.ToString());

		} else {
			Debug.Log(dload.text);
		}
		
	}

	/// <summary>
	/// Serializes fixed resource values plus the current DBManager timestamp to JSON and posts them
	/// to a fixed host joined with postObjectUrl rather than baseUrl.
	/// </summary>
	IEnumerator PostUpdate() {
		
		var data = new System.Collections.Hashtable();
		data["gold"] = 2000;
		data["magic_stones"] = 10000;
		data["stamina_time_stamp"] = DBManager.Instance.GetFormattedTimeStamp();
		data["stamina_points"] = 390;
		data["max_stamina_points"] = 390;
		data["max_friend_points"] = 1000;

		// Passing a non-null byte array to WWW sends a POST with those bytes as the body.
		byte[] json = Encoding.UTF8.GetBytes(JsonWriter.Serialize(data));

		Debug.Log(Encoding.Default.GetString(json));


		WWW dload = new WWW("https://api.game.example/v1/" + postObjectUrl, json, headers);

		
		yield return dload;

		
		if (dload.error != null) {
			Debug.Log(dload.error.ToString());
			
		} else {
			Debug.Log(dload.text);
		}
		
	}

	
	IEnumerator PostPlayerData() {
		
		
		WWWForm form = new WWWForm();

		// This local Hashtable shadows the headers field. The request therefore carries the form's
		// own headers with Content-Type switched to JSON, not the app key and secret set in Awake.
		Hashtable headers = form.headers;
		headers["Content-Type"] = "application/json";
		
		
		var data = new System.Collections.Hashtable();
		
		// Random.Range with int arguments excludes the maximum, so Range(0, Count) always yields a
		// valid index into each list.
		data["nickname"] = firstName[UnityEngine.Random.Range(0, firstName.Count)] + lastName[UnityEngine.Random.Range(0, lastName.Count)];
		data["gold"] = 2000;
		data["magic_stones"] = 101111;
		data["stamina_time_stamp"] = DBManager.Instance.GetFormattedTimeStamp();
		data["stamina_points"] = 30;
		data["max_stamina_points"] = 30;
		data["max_friend_points"] = 1000;
		data["login_time"] = DBManager.Instance.GetFormattedTimeStamp();

		// Three ally boxes get random levels 1 to 19 and monster ids 1 to 49; two more with fixed
		// values are added after the loop.
		data["ally_boxes"] = new List<Hashtable>();
		for (int i = 0; i < 3; i++) {
			var allyBox = new System.Collections.Hashtable();
			allyBox["id"] = -1;
			allyBox["monster_id"] = 0;
			allyBox["extra_hp"] = 0;
			allyBox["extra_attack"] = 0;
			allyBox["extra_speed"] = 0;
			allyBox["extra_luck"] = 0;
			allyBox["current_exp"] = 0;
			allyBox["current_level"] = UnityEngine.Random.Range(1, 20);
			allyBox["obtained_timestamp"] = DBManager.Instance.GetFormattedTimeStamp();
			allyBox["is_lock"] = false;
			// This overwrites the 0 assigned to monster_id above, so the value sent is the random
			// one.
			allyBox["monster_id"] = UnityEngine.Random.Range(1, 50);

			(data["ally_boxes"] as List<Hashtable>).Add(allyBox);
		}
		var allyBox2 = new System.Collections.Hashtable();
		allyBox2["id"] = -1;
		allyBox2["extra_hp"] = 0;
		allyBox2["extra_attack"] = 0;
		allyBox2["extra_speed"] = 0;
		allyBox2["extra_luck"] = 0;
		allyBox2["current_exp"] = 0;
		allyBox2["current_level"] = 1;
		allyBox2["obtained_timestamp"] = DBManager.Instance.GetFormattedTimeStamp();
		allyBox2["is_lock"] = false;
		allyBox2["monster_id"] = 37;
		(data["ally_boxes"] as List<Hashtable>).Add(allyBox2);
		(data["ally_boxes"] as List<Hashtable>).Add(allyBox2);

		// ally_boxes now serializes five entries: three random boxes followed by the allyBox2
		// object twice, so both copies are identical.
		byte[] json = Encoding.UTF8.GetBytes(JsonWriter.Serialize(data));

			Debug.Log(Encoding.Default.GetString(json));


		// The URL is a fixed host and players path followed by the string returned from
		// Constants.GetKeysUrl.
		WWW dload = new WWW("https://api.game.example/v1/players" + Constants.GetKeysUrl(), json, headers);

		
		yield return dload;
		
		if (dload.error != null) {
			Debug.Log(dload.error.ToString());
			
		} else {
			Debug.Log(dload.text);
		}
		
	}

	IEnumerator PostFriendRequest() {

		WWWForm form = new WWWForm();

		// The [] suffix marks a list parameter in form encoding. A WWW built from a WWWForm is
		// sent as a POST without the shared headers.
		form.AddField("friend_requests[]", "328");

		WWW dload = new WWW(baseUrl + postFriendRequestUrl, form);

		Debug.Log(dload.url);

		yield return dload;
		
		if (dload.error != null) {
			Debug.Log(dload.error.ToString());
			
		} else {
			Debug.Log(dload.text);
		}
		
	}

	IEnumerator PostFriendConfirmation() {
		
		WWWForm form = new WWWForm();
		
		form.AddField("friends[]", "324");

		WWW dload = new WWW(baseUrl + postFriendConfirmUrl, form);
		
		Debug.Log(dload.url);
		
		yield return dload;
		
		if (dload.error != null) {
			Debug.Log(dload.error.ToString());
			
		} else {
			Debug.Log(dload.text);
		}
		
	}

	IEnumerator PostFriendDelete() {
		
		WWWForm form = new WWWForm();
		
		// Adding the same key twice sends both values, so the server receives a two-element
		// friends list.
		form.AddField("friends[]", "1");
		form.AddField("friends[]", "3");

		WWW dload = new WWW(baseUrl + postFriendDeleteUrl, form);

		Debug.Log(dload.url);

		yield return dload;
		
		if (dload.error != null) {
			Debug.Log(dload.error.ToString());
			
		} else {
			Debug.Log(dload.text);
		}
		
	}

	IEnumerator PostRejectFriendRequest() {
		
		WWWForm form = new WWWForm();
		
		form.AddField("friend_requests[]", "1");
		form.AddField("friend_requests[]", "3");
		
		WWW dload = new WWW(baseUrl + postFriendRequestRejectUrl, form);
		
		Debug.Log(dload.url);
		
		yield return dload;
		
		if (dload.error != null) {
			Debug.Log(dload.error.ToString());
			
		} else {
			Debug.Log(dload.text);
		}
		
	}

	IEnumerator PostMessage() {

		WWWForm form = new WWWForm();

		// Writes Content-Type into the shared dictionary, which later requests using it also see;
		// Awake already set the same value.
		headers["Content-Type"] = "application/json";


		// The body is a literal JSON string holding a messages array with one message that carries
		// a reward.
		string json = "{\"messages\" : [{\"title\": \"Evo Message\", \"body\": \"6/7/14 You get 1 Magic Stone as Update Event Present!\", \"is_claimed\": false, \"has_reward\": true, \"reward_type\": \"EvolutionItem\", \"reward_id\": 11, \"reward_amount\": 1 }]}";

		byte[] bytes = Encoding.UTF8.GetBytes(json);


		WWW dload = new WWW(baseUrl + postMessagesUrl, bytes, headers);


		// Copies the headers and drops App-key and App-secret so the logged JSON omits those two
		// values; the request itself still sends them.
		Dictionary<string, string> loggedHeaders = new Dictionary<string, string>(headers);
		loggedHeaders.Remove("App-key");
		loggedHeaders.Remove("App-secret");
		Debug.Log(JsonMapper.ToJson(loggedHeaders));

		Debug.Log(dload.url);

		yield return dload;
		
		if (dload.error != null) {
			Debug.Log(dload.error.ToString());
			
		} else {
			Debug.Log(dload.text);
		}
		
	}



	/// <summary>
	/// A WWW given only a URL performs a GET.
	/// </summary>
	IEnumerator GetMessage() {
		
		WWW dload = new WWW(baseUrl + getMessagesUrl);

		Debug.Log(dload.url);

		yield return dload;
		
		if (dload.error != null) {
			Debug.Log(dload.error.ToString());
			
		} else {

			Debug.Log(dload.text);
		}
		
	}

	IEnumerator PostClaimReward() {
		
		WWWForm form = new WWWForm();
		
		form.AddField("messages[]", "1");
		form.AddField("messages[]", "2");
		
		
		WWW dload = new WWW(baseUrl + postClaimRewardMessagesUrl, form);
		
		Debug.Log(dload.url);
		
		yield return dload;
		
		if (dload.error != null) {
			Debug.Log(dload.error.ToString());
			
		} else {
			Debug.Log(dload.text);
		}
		
	}

	IEnumerator PostDeleteMessage() {
		
		WWWForm form = new WWWForm();
		
		form.AddField("messages[]", "1");
		form.AddField("messages[]", "2");
		
		WWW dload = new WWW(baseUrl + postDeleteMessageUrl, form);
		
		Debug.Log(dload.url);
		
		yield return dload;
		
		if (dload.error != null) {
			Debug.Log(dload.error.ToString());
			
		} else {
			Debug.Log(dload.text);
		}
		
	}

	IEnumerator PostStageCompleted() {
		
		WWWForm form = new WWWForm();
		
		Hashtable headers = form.headers;
		headers["Content-Type"] = "application/json";
		
		
		// The literal reports two levels, each with the list of quest indexes completed in it.
		string json =  "{\"stages_completed\": [{\"level\": 1,\"quest_completed\" :[0,1]},{\"level\": 2,\"quest_completed\" :[0,1,2]}]}";
				
		byte[] bytes = Encoding.UTF8.GetBytes(json);
		
		
		WWW dload = new WWW(baseUrl + postStageCompletedUrl, bytes, headers);
		
		
		// Logs the local header table, which came from the form and so holds only its own entries
		// and Content-Type.
		Debug.Log(JsonMapper.ToJson(headers));
		
		Debug.Log(dload.url);
		
		yield return dload;
		
		if (dload.error != null) {
			Debug.Log(dload.error.ToString());
			
		} else {
			Debug.Log(dload.text);
		}
		
	}

	IEnumerator PostMission() {
		
		WWWForm form = new WWWForm();
		
		Hashtable headers = form.headers;
		headers["Content-Type"] = "application/json";
		
		
		// The literal groups mission ids by state: activated, completed and claimed.
		string json =  "{\"missions\": {\"activated\": [3],\"completed\" : [2], \"claimed\" : [1]}}";
								
		byte[] bytes = Encoding.UTF8.GetBytes(json);
		
		
		WWW dload = new WWW(baseUrl + postMissionUrl, bytes, headers);
		
		
		Debug.Log(JsonMapper.ToJson(headers));
		
		Debug.Log(dload.url);
		
		yield return dload;
		
		if (dload.error != null) {
			Debug.Log(dload.error.ToString());
			
		} else {
			Debug.Log(dload.text);
		}
		
	}

	IEnumerator GetEvents() {

		WWW dload = new WWW(baseUrl + getEventsUrl);
		yield return dload;

		Debug.Log(dload.url);

		if (dload.error != null) {
			Debug.Log(dload.error.ToString());
			
		} else {
			Debug.Log(dload.text);


			// JsonMapper.ToObject parses the body into JsonData, and the loop then walks the
			// top-level entries by position.
			JsonData events = LitJson.JsonMapper.ToObject(dload.text);

			for (int i = 0; i < events.Count; i++) {

				string s = events[i].ToJson();
				// Strips every backslash from the re-serialized entry so escaped characters print
				// plainly; the result is only logged.
				s = s.Replace("\\", string.Empty);
				Debug.Log(s);

			}

		}
		
	}

	/// <summary>
	/// Uses the same parse-and-log loop as GetEvents, pointed at the statics endpoint.
	/// </summary>
	IEnumerator GetAllStaticData() {
		
		WWW dload = new WWW(baseUrl + getStaticUrl);
		
		Debug.Log(dload.url);
		
		yield return dload;
		
		if (dload.error != null) {
			Debug.Log(dload.error.ToString());
			
		} else {
			
			Debug.Log(dload.text);
			
			
			JsonData staticData = LitJson.JsonMapper.ToObject(dload.text);
			
			for (int i = 0; i < staticData.Count; i++) {
				
				string s = staticData[i].ToJson();
				s = s.Replace("\\", string.Empty);
				Debug.Log(s);
				
			}
			
		}
		
	}

	IEnumerator DeleteAllyBox() {
		
		WWWForm form = new WWWForm();
		
		Hashtable headers = form.headers;
		headers["Content-Type"] = "application/json";
		
		
		// Posts one ally box entry flagged with is_destroy to postObjectUrl, the same path
		// Download and PostUpdate use.
		string json =  "{\"ally_boxes\": [{\"id\": 68,\"is_destroy\" : 1}]}";
		
		byte[] bytes = Encoding.UTF8.GetBytes(json);

		WWW dload = new WWW(baseUrl + postObjectUrl, bytes, headers);
		
		Debug.Log(dload.url);
		
		yield return dload;
		
		if (dload.error != null) {
			Debug.Log(dload.error.ToString());
			
		} else {
			Debug.Log(dload.text);
		}
		
	}

	/// <summary>
	/// Immediate-mode GUI that may run several times per frame. Button returns true only on the
	/// event where it is clicked, and each click starts a new coroutine, so repeated clicks send
	/// overlapping requests.
	/// </summary>
	void OnGUI() {

		// All controls sit in a fixed 568 by 320 pixel area at the top left. Every Begin call must
		// stay paired with its End in this nesting order or GUILayout reports errors.
		GUILayout.BeginArea(new Rect(0, 0, 568, 320));
		GUILayout.BeginVertical();
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("GET", GUILayout.Width(60))) {
			StartCoroutine( Download("GET") );
		}
		GUILayout.Space(5);
		if (GUILayout.Button("POST Update", GUILayout.Width(60))) {
			StartCoroutine( PostUpdate() );
		}
		GUILayout.Space(5);
		if (GUILayout.Button("POST Create Player", GUILayout.Width(120))) {
			StartCoroutine( PostPlayerData() );
		}
		GUILayout.EndHorizontal();
		GUILayout.Space(15);
		
		GUILayout.BeginHorizontal();

		if (GUILayout.Button("POST \nFriends Request", GUILayout.Width(120))) {

			StartCoroutine( PostFriendRequest() );
		}
		GUILayout.Space(5);
		if (GUILayout.Button("POST \nReject Request ", GUILayout.Width(120))) {
			
			StartCoroutine( PostRejectFriendRequest() );
		}
		GUILayout.Space(5);
		if (GUILayout.Button("POST \nFriend Confirmation", GUILayout.Width(120))) {
			
			StartCoroutine( PostFriendConfirmation() );
		}
		GUILayout.Space(5);
		if (GUILayout.Button("POST \nDelete Friend", GUILayout.Width(120))) {
			
			StartCoroutine( PostFriendDelete() );
		}
		GUILayout.EndHorizontal();
		GUILayout.Space(15);
		
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("POST Messages", GUILayout.Width(120))) {
			
			StartCoroutine( PostMessage() );
		}
		if (GUILayout.Button("POST Claim\nRewards Messages", GUILayout.Width(120))) {

			StartCoroutine( PostClaimReward() );
		}
		if (GUILayout.Button("GET Messages", GUILayout.Width(120))) {
			
			StartCoroutine( GetMessage() );
		}
		if (GUILayout.Button("POST\nDelete Messages", GUILayout.Width(120))) {
			
			StartCoroutine( PostDeleteMessage() );
		}
		GUILayout.EndHorizontal();	
		
		
		GUILayout.BeginHorizontal();
		
		if (GUILayout.Button("POST Stage Completed", GUILayout.Width(120))) {
			
			StartCoroutine( PostStageCompleted() );
		}
		
		
		if (GUILayout.Button("POST Claim\nMission", GUILayout.Width(120))) {

			StartCoroutine( PostMission() );
		}
		
		GUILayout.EndHorizontal();
		
		// Last row; the vertical group and area opened at the top are closed after it.
		GUILayout.BeginHorizontal();
		
		if (GUILayout.Button("GET Events", GUILayout.Width(120))) {
			
			StartCoroutine( GetEvents() );
		}
		
		if (GUILayout.Button("GET All Data", GUILayout.Width(120))) {
			
			StartCoroutine( GetAllStaticData() );
		}

		if (GUILayout.Button("POST Delete AllyBox", GUILayout.Width(120))) {
			
			StartCoroutine( DeleteAllyBox() );
		}
		

		GUILayout.EndHorizontal();	
		
		GUILayout.EndVertical();	
		GUILayout.EndArea();	
		

	}
}
