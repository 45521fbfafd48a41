using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Boomlagoon.JSON;
using Pathfinding.Serialization.JsonFx;

public class NetworkManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to wake; any later instance destroys its own component in Awake,
	/// so every caller reaches this one object.
	/// </summary>
	public static NetworkManager Instance;

	/// <summary>
	/// One shared 0.5 second wait, used after each overlay show or hide so the animation plays
	/// before the coroutine goes on; reusing it avoids a new object per request.
	/// </summary>
	private WaitForSeconds loadingWindowAnimDelay = new WaitForSeconds(0.5f);

	/// <summary>
	/// Timestamp string from DBManager, set in Awake and after each successful static data fetch;
	/// IsRequiredToUpdateStaticData measures elapsed minutes from it.
	/// </summary>
	private string lastTimeStaticDataUpdated;

	/// <summary>
	/// Request headers passed to every WWW call in this class; they are filled once, in Awake, by
	/// the instance that survives.
	/// </summary>
	private Dictionary<string, string> headers = new Dictionary<string, string>();

	/// <summary>
	/// Resource names under Resources/certs of the certificate text assets that InitializeSSLCert
	/// loads and hands to the Android plugin, in this order.
	/// </summary>
	private List<string> certsToInit = new List<string>() { "dalvevan-cert", "dropbox-cert" };

	/// <summary>
	/// Keeps only the first NetworkManager: a later one destroys this component and skips all
	/// setup. The survivor persists across scene loads, loads the overlay scene if no
	/// LoadingTransitionHandler exists yet, fills the headers, stamps the static data time and
	/// registers the certificates. DBManager.Instance must already exist when this runs, or the
	/// timestamp line throws.
	/// </summary>
	void Awake()
	{
		if (Instance != null)
		{
			Destroy(this);
		}
		else
		{
			Instance = this;
			// DontDestroyOnLoad keeps this object, and with it the shared headers and the update
			// time, alive across scene changes.
			DontDestroyOnLoad(this);

			// The overlay scene loads asynchronously, so LoadingTransitionHandler.Instance can
			// stay null for some frames after Awake; requests that show the loading window must
			// not start before it exists.
			if (LoadingTransitionHandler.Instance == null)
			{
				StartCoroutine(AddTransitionHandler());
			}

			// Content-Type and Accept declare JSON for request bodies and replies; all five values
			// go unchanged with every request.
			headers["Content-Type"] = "application/json";
			headers["Accept"] = "application/json";
			headers["App-key"] = "YOUR_APP_KEY";
			headers["App-secret"] = "YOUR_APP_SECRET";
			headers["Device-type"] = "android";

			// Startup counts as the last static data update, so IsRequiredToUpdateStaticData
			// returns false until the threshold has passed after launch.
			lastTimeStaticDataUpdated = DBManager.Instance.GetFormattedTimeStamp();

			InitializeSSLCert();
		}
	}

	/// <summary>
	/// Loads each certificate asset, appends all their bytes to one flat list and records each
	/// asset's length, so the Java side can split the flat array back into separate certificates.
	/// Example: two assets of 1200 and 900 bytes give a 2100-byte array and lengths {1200, 900}. A
	/// missing asset leaves certAsset null and the next line throws.
	/// </summary>
	private void InitializeSSLCert()
	{
		List<byte[]> certsInBytes = new List<byte[]>();
		List<byte> certsTotalBytes = new List<byte>();
		List<int> certsBytesLength = new List<int>();

		using (AndroidJavaClass pluginClass = new AndroidJavaClass("net.galnetix.bravestriker.HTTPSInitializer"))
		{
			for (int i = 0; i < certsToInit.Count; ++i)
			{
				TextAsset certAsset = Resources.Load("certs/" + certsToInit[i]) as TextAsset;

				certsInBytes.Add(certAsset.bytes);

				for (int j = 0; j < certAsset.bytes.Length; ++j)
				{
					certsTotalBytes.Add(certAsset.bytes[j]);
				}

				certsBytesLength.Add(certAsset.bytes.Length);
			}

			// The two arrays are read side by side: certificate k is the lengths[k] bytes that
			// start after the sum of all earlier lengths.
			pluginClass.CallStatic("InitHTTPS", certsTotalBytes.ToArray(), certsBytesLength.ToArray());
		}
	}

	/// <summary>
	/// Builds a fresh ally box record for a newly obtained monster: the server id is
	/// Constants.defaultId, extra stats and experience are zero, level is 1, it is unlocked and
	/// stamped with the current time. CreatePlayer and the monster rewards of missions and messages
	/// use it.
	/// </summary>
	private Hashtable GetMonsterHashtable(int monsterId)
	{
		Hashtable monsterData = new Hashtable();
		monsterData["id"] = Constants.defaultId;
		monsterData["monster_id"] = monsterId;
		monsterData["extra_hp"] = 0;
		monsterData["extra_attack"] = 0;
		monsterData["extra_speed"] = 0;
		monsterData["extra_luck"] = 0;
		monsterData["current_exp"] = 0;
		monsterData["current_level"] = 1;
		monsterData["obtained_timestamp"] = DBManager.Instance.GetFormattedTimeStamp();
		monsterData["is_lock"] = false;

		return monsterData;
	}

    /// <summary>
    /// Loads the overlay scene on top of the current one; yielding the AsyncOperation makes this
    /// coroutine end only once loading completes.
    /// </summary>
    private IEnumerator AddTransitionHandler()
    {
        AsyncOperation async = Application.LoadLevelAdditiveAsync("LoadingTransitionOverlay");
        yield return async;
    }

    /// <summary>
    /// LogUrl, LogError and LogSuccess have empty bodies, so their calls throughout the requests
    /// produce no output; adding output here affects every request at once.
    /// </summary>
    private void LogUrl(string url)
    {
    }

    private void LogError(string error)
    {
    }

    private void LogSuccess(string success)
    {
    }

	#region Error Detection
	/// <summary>
	/// Counts a completed download as failed only when its JSON has a status field other than 200.
	/// Example: {"status":404} gives true, {"status":200} gives false, and a body with no status
	/// key gives false. The number is truncated to int before comparing.
	/// </summary>
	private bool CheckForErrorStatusCode(string data)
	{
		JSONObject response = JSONObject.Parse(data);
		if (response.ContainsKey("status"))
		{
			int statusCode = (int)response["status"].Number;
			
			Debug.Log(statusCode.ToString());
			
			if (statusCode == 200)
			{
				return false;
			}
			else
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Returns true, and shows the maintenance screen with the START-AT and END-AT header values,
	/// only when the error text contains 503 and both headers are present. Example: an error
	/// containing 503 with only START-AT returns false, so the caller goes on to failCallback.
	/// Callers invoke failCallback only when this returns false, so a maintenance reply reaches
	/// neither callback.
	/// </summary>
	private bool IsServerUnderMaintenance(string error, Dictionary<string, string> responseHeaders)
	{
		if (error.Contains("503") && responseHeaders.ContainsKey("START-AT") && responseHeaders.ContainsKey("END-AT"))
		{
			LoadingTransitionHandler.Instance.ShowServerUnderMaintenance(
				responseHeaders["START-AT"],
				responseHeaders["END-AT"]);

			return true;
		}

		return false;
	}
	#endregion
	
	#region Helper Methods
	/// <summary>
	/// Shows the overlay, then waits the shared delay; callers yield on StartCoroutine of this, so
	/// their request starts only after the delay.
	/// </summary>
	private IEnumerator ShowLoadingWindow()
	{
		LoadingTransitionHandler.Instance.ShowLoadingWindow(true);
		yield return loadingWindowAnimDelay;
	}

	/// <summary>
	/// Hides the overlay and waits the same delay; callers pass true on their success paths and
	/// false on their error paths.
	/// </summary>
	private IEnumerator HideLoadingWindow(bool fadeIn)
	{
		LoadingTransitionHandler.Instance.HideLoadingWindow(fadeIn);
		yield return loadingWindowAnimDelay;
	}
	#endregion
	
	#region Static Data
	/// <summary>
	/// Fetches static data with a GET, since no body is passed. A transport error hides the overlay
	/// and, unless it is maintenance, calls failCallback with the error text. A downloaded body
	/// whose status field is not 200 goes to failCallback; any other body refreshes the update time
	/// and goes to completeCallback.
	/// </summary>
	public IEnumerator GetStaticData(GenericDelegate<string> completeCallback, GenericDelegate<string> failCallback)
	{
		yield return StartCoroutine(ShowLoadingWindow());
		
		WWW dload = new WWW("https://api.game-server.example/v1/statics", null, headers);
		
		LogUrl(dload.url);
		
		yield return dload;
		
		// WWW reports transport and HTTP errors as a non-empty error string; null and empty both
		// mean the download succeeded.
		if(dload.error != null && dload.error != string.Empty)
		{
			Debug.Log("ERROR\n" + dload.error);
			yield return StartCoroutine(HideLoadingWindow(false));

			if (!IsServerUnderMaintenance(dload.error, dload.responseHeaders))
			{
				failCallback(dload.error);
			}
		}
		else
		{
			// The overlay is hidden before the status check, so a status failure also gets the
			// success-style hide.
			yield return StartCoroutine(HideLoadingWindow(true));

			if (CheckForErrorStatusCode(dload.text))
			{
				failCallback(dload.text);
			}
			else
			{
				// Refreshed only when the status check passes, so a failed fetch leaves
				// IsRequiredToUpdateStaticData as it was.
				lastTimeStaticDataUpdated = DBManager.Instance.GetFormattedTimeStamp();
				//make sure when they are done with this, continue the coroutine, before it terminates
				completeCallback(dload.text);
			}
		}
	}
	#endregion
	
	#region Player
	/// <summary>
	/// Registers a new player with one POST. The body holds starting resources, the current time
	/// for stamina and login, the device's UTC hour offset, the push device token and the starting
	/// ally boxes. The body is built after waiting for the next fixed update and before the overlay
	/// appears.
	/// </summary>
	public IEnumerator CreatePlayer(string name, List<int> monsterIds, GenericDelegate<string> completeCallback, GenericDelegate<string> failCallback)
	{
		yield return new WaitForFixedUpdate();

		Hashtable data = new Hashtable();
		data["nickname"] = name;
		data["gold"] = 2000;
		data["magic_stones"] = 10;
		data["stamina_time_stamp"] = DBManager.Instance.GetFormattedTimeStamp();
        data["login_time"] = DBManager.Instance.GetFormattedTimeStamp();
		data["stamina_points"] = 30;
		data["max_stamina_points"] = 30;
		data["max_friend_points"] = 1000;
        // Hours keeps only the whole-hour part of the offset: +5:30 gives 5 and -3:30 gives -3.
        data["time_zone"] = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).Hours;
        // A null token is sent as an empty string, so the field is present in every creation
        // request.
        string deviceToken = App42PushManager.Instance.GetDevToken();
        if (deviceToken == null)
            deviceToken = string.Empty;
        data["device_token"] = deviceToken;
        data["device_type"] = 2;
		data["ally_boxes"] = new List<Hashtable>();
		
		// Each chosen monster id becomes a default record, and two more records with monster id 37
		// follow, so 3 chosen ids produce 5 ally boxes.
		for (int i = 0; i < monsterIds.Count; ++i)
		{
			(data["ally_boxes"] as List<Hashtable>).Add(GetMonsterHashtable(monsterIds[i]));
		}
		
		(data["ally_boxes"] as List<Hashtable>).Add(GetMonsterHashtable(37));
		(data["ally_boxes"] as List<Hashtable>).Add(GetMonsterHashtable(37));

		// The UTF-8 bytes of the JSON become the body; passing non-null bytes makes WWW send a
		// POST.
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(JsonWriter.Serialize(data));

		yield return StartCoroutine(ShowLoadingWindow());
		
		WWW dload = new WWW("https://api.game-server.example/v1/players", bytes, headers);
		
		LogUrl(dload.url);
		
		yield return dload;
		
		if(dload.error != null && dload.error != string.Empty)
		{
			LogError(dload.error);
			yield return StartCoroutine(HideLoadingWindow(false));

			if (!IsServerUnderMaintenance(dload.error, dload.responseHeaders))
			{
				failCallback(dload.error);
			}
		}
		else
		{
			LogSuccess(dload.text);
			JSONObject response = JSONObject.Parse(dload.text);

			// Unlike GetStaticData, any status field in the reply counts as failure here, whatever
			// its value; success needs a reply with no status field.
			if(response.ContainsKey("status"))
			{
				yield return StartCoroutine(HideLoadingWindow(false));
				failCallback(dload.text);
			}
			else
			{
				yield return StartCoroutine(HideLoadingWindow(true));
				// completeCallback runs before DBManager.UpdateBoxId, so any callback code that
				// relies on what UpdateBoxId refreshes runs ahead of it.
				completeCallback(dload.text);
				DBManager.Instance.UpdateBoxId();
			}
		}
	}
	
	/// <summary>
	/// Fetches one player's record by id with a GET and hands the raw body to completeCallback with
	/// no status check.
	/// </summary>
	public IEnumerator GetPlayerData(int playerId, GenericDelegate<string> completeCallback, GenericDelegate<string> failCallback)
	{
		yield return StartCoroutine(ShowLoadingWindow());
		
		WWW dload = new WWW("https://api.game-server.example/v1/players/" + playerId.ToString(), null, headers);
		
		LogUrl(dload.url);
		
		yield return dload;
		
		if(dload.error != null && dload.error != string.Empty)
		{
			LogError(dload.error);
			yield return StartCoroutine(HideLoadingWindow(false));

			if (!IsServerUnderMaintenance(dload.error, dload.responseHeaders))
			{
				failCallback(dload.error);
			}
		}
		else
		{
			LogSuccess("Player Data\n" + dload.text);
			yield return StartCoroutine(HideLoadingWindow(true));
			//make sure when they are done with this, continue the coroutine, before it terminates
			completeCallback(dload.text);
		}
	}
	
	/// <summary>
	/// Adds amount to the cached magic stone count and POSTs the total. Example: a cached 50 with
	/// amount -5 sends 45. It drives the overlay directly instead of through the helper coroutines,
	/// and it waits the delay after hiding only on success.
	/// </summary>
	public IEnumerator UpdatePlayerMagicStoneAmount(int amount, GenericDelegate<string> completeCallback, GenericDelegate<string> failCallback)
	{
		// Passes false to ShowLoadingWindow, whereas the ShowLoadingWindow helper coroutine passes
		// true.
		LoadingTransitionHandler.Instance.ShowLoadingWindow(false);
		yield return loadingWindowAnimDelay;

		int magicStones = (int)(DBManager.Instance.GetPlayerData()["magic_stones"].Number) + amount;
		
		Hashtable data = new Hashtable();
		data["magic_stones"] = magicStones;
		
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(JsonWriter.Serialize(data));
		
		
		WWW dload = new WWW("https://api.game-server.example/v1/players/" + DBManager.Instance.GetPlayerId().ToString(), bytes, headers);
		
		yield return dload;
		
		if(dload.error != null && dload.error != string.Empty)
		{
			LoadingTransitionHandler.Instance.HideLoadingWindow(false);

			if (!IsServerUnderMaintenance(dload.error, dload.responseHeaders))
			{
				failCallback(dload.error);
			}
		}
		else
		{
			LoadingTransitionHandler.Instance.HideLoadingWindow(true);
			yield return loadingWindowAnimDelay;
			//make sure when they are done with this, continue the coroutine, before it terminates
			completeCallback(dload.text);
		}
	}
	#endregion
	
	#region Friends
	/// <summary>
	/// Sends the current player's id inside friend_requests to the endpoint of the player being
	/// asked: the body names the sender and the URL names the receiver. On error the overlay hide
	/// is not followed by the delay; on success it is.
	/// </summary>
	public IEnumerator RequestFriend(int requestToId, GenericDelegate<string> completeCallback, GenericDelegate<string> failCallback)
	{
		LoadingTransitionHandler.Instance.ShowLoadingWindow(true);
		yield return loadingWindowAnimDelay;
		
		List<int> friend_requests = new List<int>();
		friend_requests.Add(DBManager.Instance.GetPlayerId());

		Hashtable data = new Hashtable();
		data["friend_requests"] = friend_requests;
		
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(JsonWriter.Serialize(data));
		
		WWW dload = new WWW("https://api.game-server.example/v1/players/" + requestToId + "/friend_requests", bytes, headers);
		LogUrl(dload.url);
		
		yield return dload;
		
		if(dload.error != null && dload.error != string.Empty)
		{
			LogError(dload.error);
			LoadingTransitionHandler.Instance.HideLoadingWindow(false);

			if (!IsServerUnderMaintenance(dload.error, dload.responseHeaders))
			{
				failCallback(dload.error);
			}
		}
		else
		{
			LogSuccess(dload.text);
			LoadingTransitionHandler.Instance.HideLoadingWindow(true);
			yield return loadingWindowAnimDelay;
			//make sure when they are done with this, continue the coroutine, before it terminates
			completeCallback(dload.text);
		}
	}
	
	/// <summary>
	/// Wraps one friend id in a list and POSTs it to the current player's delete_friends endpoint;
	/// the list overload further down sends the same body shape for several ids.
	/// </summary>
	public IEnumerator DeleteFriend(int friendId, GenericDelegate<string> completeCallback, GenericDelegate<string> failCallback)
	{
		yield return StartCoroutine(ShowLoadingWindow());

		List<int> friends = new List<int>();
		friends.Add(friendId);
		
		Hashtable data = new Hashtable();
		data["friends"] = friends;
		
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(JsonWriter.Serialize(data));
		
		WWW dload = new WWW("https://api.game-server.example/v1/players/" + DBManager.Instance.GetPlayerId() + "/delete_friends", bytes, headers);
		LogUrl(dload.url);
		
		yield return dload;
		
		if(dload.error != null && dload.error != string.Empty)
		{
			LogError(dload.error);
			LoadingTransitionHandler.Instance.HideLoadingWindow(false);

			if (!IsServerUnderMaintenance(dload.error, dload.responseHeaders))
			{
				failCallback(dload.error);
			}
		}
		else
		{
			LogSuccess(dload.text);
			LoadingTransitionHandler.Instance.HideLoadingWindow(true);
			yield return loadingWindowAnimDelay;
			completeCallback(dload.text);
		}
	}
	#endregion

	#region Battle
	/// <summary>
	/// Sends a full snapshot of the cached player state after a battle: scalar stats, login time,
	/// device token and time zone when changed, newly won monsters, evolution items, mission lists
	/// and completed stages. Only the new monster ids arrive as arguments, so every other battle
	/// result must already be in DBManager's player data before this runs.
	/// </summary>
	public IEnumerator UpdatePlayerDataAfterBattle(List<int> monsterId, GenericDelegate<string> completeCallback, GenericDelegate<string> failCallback)
	{
		int i = 0;
		int j = 0;
		
		LoadingTransitionHandler.Instance.ShowLoadingWindow(true);
		yield return loadingWindowAnimDelay;
		
		// get player data
		JSONObject playerData = DBManager.Instance.GetPlayerData();
		
		Hashtable data = new Hashtable();
		data["level"] = (int)playerData["level"].Number;
		data["experience"] = (int)playerData["experience"].Number;
		data["experience_to_level_up"] = (int)playerData["experience_to_level_up"].Number;
		data["max_stamina_points"] = (int)playerData["max_stamina_points"].Number;
		data["friend_points"] = (int)playerData["friend_points"].Number;
		data["magic_stones"] = (int)playerData["magic_stones"].Number;
		data["gold"] = (int)playerData["gold"].Number;
        data["login_time"] = DBManager.Instance.GetFormattedTimeStamp();

        // check device token and update
        string deviceToken = App42PushManager.Instance.GetDevToken();
        if (deviceToken == null)
            deviceToken = string.Empty;

        // The token is sent only when it differs from the stored one; a null current token matches
        // a stored empty string, because null becomes empty first.
        if (deviceToken != DBManager.Instance.GetPlayerData()["device_token"].Str)
        {
            data["device_token"] = deviceToken;
        }

        // check time zone and update
        int timeZone = DBManager.Instance.GetPlayerTimeZone();

        // The offset is sent when the stored value is 500 or differs from the current hour offset.
        // An hour offset can never be 500, so the field is left out only when stored and current
        // agree. Example: stored 7 and current 8 sends 8; stored 8 and current 8 sends nothing.
        if (timeZone == 500)
        {
            data["time_zone"] = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).Hours;
        }
        else
        {
            if (timeZone != (TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).Hours))
            {
                data["time_zone"] = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).Hours;
            }
        }
        
        // The ally_boxes key is added only when monsters were won; each new record carries
        // Constants.defaultId as its server id and sets nothing else here.
        if (monsterId.Count > 0)
        {
            List<AllyBoxData> monsterData = new List<AllyBoxData>();
            
            for (i = 0; i < monsterId.Count; ++i)
            {
                monsterData.Add(new AllyBoxData());
                monsterData[i].monster_id = monsterId[i];
                monsterData[i].id = Constants.defaultId;
            }
            
            data["ally_boxes"] = monsterData;
        }
        
        List<OwnedEvolutionItem> ownedEvoItems = new List<OwnedEvolutionItem>();
        
        for (i = 0; i < playerData["owned_evolution_items"].Array.Length; ++i)
        {
            ownedEvoItems.Add(new OwnedEvolutionItem());
            ownedEvoItems[i].id = (int)playerData["owned_evolution_items"].Array[i].Obj["id"].Number;
            // Amounts below zero are clamped to 0: a cached -2 is sent as 0.
            // UpdatePlayerDataForEvolution copies amounts without this clamp.
            ownedEvoItems[i].amount = Mathf.Max(0, (int)playerData["owned_evolution_items"].Array[i].Obj["amount"].Number);
            ownedEvoItems[i].player_id = (int)playerData["owned_evolution_items"].Array[i].Obj["player_id"].Number;
            ownedEvoItems[i].evolution_item_id = (int)playerData["owned_evolution_items"].Array[i].Obj["evolution_item_id"].Number;
        }
        
        data["owned_evolution_items"] = ownedEvoItems;
        
        {
            MissionNetworkData missionData = new MissionNetworkData();
            missionData.id = (int)playerData["mission"].Obj["id"].Number;
            
            for (j = 0; j < playerData["mission"].Obj["activated"].Array.Length; ++j)
            {
                missionData.activated.Add((int)playerData["mission"].Obj["activated"].Array[j].Number);
            }
            
            for (j = 0; j < playerData["mission"].Obj["completed"].Array.Length; ++j)
            {
                missionData.completed.Add((int)playerData["mission"].Obj["completed"].Array[j].Number);
            }
            
            for (j = 0; j < playerData["mission"].Obj["claimed"].Array.Length; ++j)
            {
                missionData.claimed.Add((int)playerData["mission"].Obj["claimed"].Array[j].Number);
            }
            
            data["mission"] = missionData;
        }
        
        List<StagesCompleted> stagesData = new List<StagesCompleted>();
        
        // Each completed stage keeps its id, level, player_id and its quest_completed id list,
        // read from every entry of the cached array.
        for (i = 0; i < playerData["stages_completed"].Array.Length; ++i)
        {
            stagesData.Add(new StagesCompleted());
            stagesData[i].id = (int)playerData["stages_completed"].Array[i].Obj["id"].Number;
            stagesData[i].level = (int)playerData["stages_completed"].Array[i].Obj["level"].Number;
            stagesData[i].player_id = (int)playerData["stages_completed"].Array[i].Obj["player_id"].Number;
            
            for (j = 0; j < playerData["stages_completed"].Array[i].Obj["quest_completed"].Array.Length; ++j)
            {
                stagesData[i].quest_completed.Add((int)playerData["stages_completed"].Array[i].Obj["quest_completed"].Array[j].Number);
            }
        }
        
        data["stages_completed"] = stagesData;

        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(JsonWriter.Serialize(data));

		WWW dload = new WWW("https://api.game-server.example/v1/players/" + DBManager.Instance.GetPlayerId(), bytes, headers);
		LogUrl(dload.url);

		yield return dload;
		
		if (dload.error != null && dload.error != string.Empty)
		{
			LogError(dload.error);
			LoadingTransitionHandler.Instance.HideLoadingWindow(false);

			if (!IsServerUnderMaintenance(dload.error, dload.responseHeaders))
			{
				failCallback(dload.error);
			}
		}
		else
		{
			LogSuccess(dload.text);
			// Here completeCallback and UpdateBoxId both run before the overlay is hidden, and no
			// delay follows the hide.
			completeCallback(dload.text);
            DBManager.Instance.UpdateBoxId();
            LoadingTransitionHandler.Instance.HideLoadingWindow(true);
		}
	}
	
	/// <summary>
	/// POSTs only the quest id and type to use_stamina; no stamina amount is computed or sent on
	/// this side.
	/// </summary>
	public IEnumerator UpdatePlayerDataBeforeEnterBattle(int questId, string questType, GenericDelegate<string> completeCallback, GenericDelegate<string> failCallback)
	{
		LoadingTransitionHandler.Instance.ShowLoadingWindow(true);
		yield return loadingWindowAnimDelay;
		
		Hashtable data = new Hashtable();
		data["quest_id"] = questId;
		data["quest_type"] = questType;

		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(JsonWriter.Serialize(data));

		WWW dload = new WWW("https://api.game-server.example/v1/players/" + DBManager.Instance.GetPlayerId() + "/use_stamina", bytes, headers);
		LogUrl(dload.url);

		yield return dload;
		
		if (dload.error != null && dload.error != string.Empty)
		{
			LogError(dload.error);
			LoadingTransitionHandler.Instance.HideLoadingWindow(false);

			if (!IsServerUnderMaintenance(dload.error, dload.responseHeaders))
			{
				failCallback(dload.error);
			}
		}
		else
		{
			LogSuccess(dload.text);
			LoadingTransitionHandler.Instance.HideLoadingWindow(true);
			yield return loadingWindowAnimDelay;
            //make sure when they are done with this, continue the coroutine, before it terminates
			completeCallback(dload.text);
		}
	}
	#endregion

	#region Fusion
	/// <summary>
	/// Sends one update that deletes the consumed monsters, rewrites the fused monster and lowers
	/// gold. Gold is the cached amount minus goldToPay: 5000 and 1200 send 3800. Each ally_boxes
	/// entry is either a deletion record holding only a server id or a full record, so the list is
	/// typed List&lt;object&gt;.
	/// </summary>
	public IEnumerator UpdatePlayerDataForFusion(JSONValue fusionedMonster, List<int> monsterToDestroyBoxIds, int goldToPay, GenericDelegate<string> completeCallback, GenericDelegate<string> failCallback)
	{
		yield return StartCoroutine(ShowLoadingWindow());
		
		JSONArray allyBoxedData = DBManager.Instance.GetPlayerData()["ally_boxes"].Array;
		
		Hashtable dataToUpdate = new Hashtable();
		dataToUpdate["gold"] = DBManager.Instance.GetPlayerGold() - goldToPay;
        dataToUpdate["login_time"] = DBManager.Instance.GetFormattedTimeStamp();

		List<object> allyBoxes = new List<object>();
		
		for (int i = 0; i < monsterToDestroyBoxIds.Count; ++i)
		{
			// Box ids equal to Constants.defaultId are skipped. Any other box id is mapped to a
			// position in the cached ally_boxes array, and that record's server id is sent for
			// deletion.
			if (monsterToDestroyBoxIds[i] != Constants.defaultId)
			{
				AllyBoxDeletionData deleteData = new AllyBoxDeletionData();
				deleteData.id = (int)allyBoxedData[DBManager.Instance.GetAllyBoxListIndexFromBoxId(monsterToDestroyBoxIds[i])].Obj["id"].Number;
				allyBoxes.Add(deleteData);
			}
		}
		
		// The fused monster's full record goes last, after every deletion record.
		AllyBoxData fusionAllyBoxData = new AllyBoxData();
		fusionAllyBoxData.id = (int)fusionedMonster.Obj["id"].Number;
		fusionAllyBoxData.monster_id = (int)fusionedMonster.Obj["monster_id"].Number;
		fusionAllyBoxData.current_exp = (int)fusionedMonster.Obj["current_exp"].Number;
		fusionAllyBoxData.current_level = (int)fusionedMonster.Obj["current_level"].Number;
		fusionAllyBoxData.extra_attack = (int)fusionedMonster.Obj["extra_attack"].Number;
		fusionAllyBoxData.extra_hp = (int)fusionedMonster.Obj["extra_hp"].Number;
		fusionAllyBoxData.extra_luck = (int)fusionedMonster.Obj["extra_luck"].Number;
		fusionAllyBoxData.extra_speed = fusionedMonster.Obj["extra_speed"].Number;
		fusionAllyBoxData.is_lock = fusionedMonster.Obj["is_lock"].Boolean;
		fusionAllyBoxData.obtained_timestamp = fusionedMonster.Obj["obtained_timestamp"].Str;
		
		allyBoxes.Add(fusionAllyBoxData);
		
		dataToUpdate["ally_boxes"] = allyBoxes;
		
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(JsonWriter.Serialize(dataToUpdate));
		
		WWW dload = new WWW("https://api.game-server.example/v1/players/" + DBManager.Instance.GetPlayerId(), bytes, headers);
		
		LogUrl(dload.url);
		
		yield return dload;
		
		if (dload.error != null && dload.error != string.Empty)
		{
			LogError(dload.error);
			yield return StartCoroutine(HideLoadingWindow(false));

			if (!IsServerUnderMaintenance(dload.error, dload.responseHeaders))
			{
				failCallback(dload.error);
			}
		}
		else
		{
			// The GA.API.Design.NewEvent call runs only after a successful reply. After it come
			// completeCallback, then UpdateBoxId, then the overlay hide.
			GA.API.Design.NewEvent(CustomDesignEvent.GenerateFeatureUsageEvent(FeatureUsageType.Fusion));
			LogSuccess(dload.text);
			//make sure when they are done with this, continue the coroutine, before it terminates
			completeCallback(dload.text);
			DBManager.Instance.UpdateBoxId();
			yield return StartCoroutine(HideLoadingWindow(true));
		}
	}
	#endregion
	
	#region Evolution
	/// <summary>
	/// Sends the evolved monster's full record, gold lowered by goldToPay, and the owned evolution
	/// items with the used amounts subtracted. Example: an item owned 5 times with 2 used is sent
	/// as 3.
	/// </summary>
	public IEnumerator UpdatePlayerDataForEvolution(JSONObject evolvedMonster, List<IdAndAmountData> evoItems, int goldToPay, GenericDelegate<string> completeCallback, GenericDelegate<string> failCallback)
	{
		int i = 0;
		
		yield return StartCoroutine(ShowLoadingWindow());
		
		JSONObject playerData = DBManager.Instance.GetPlayerData();
		
		Hashtable dataToUpdate = new Hashtable();
		dataToUpdate["gold"] = DBManager.Instance.GetPlayerGold() - goldToPay;
        dataToUpdate["login_time"] = DBManager.Instance.GetFormattedTimeStamp();

		// send monster data
        List<object> allyBoxes = new List<object>();
		
		AllyBoxData evoAllyBoxData = new AllyBoxData();
		evoAllyBoxData.id = (int)evolvedMonster["id"].Number;
		evoAllyBoxData.monster_id = (int)evolvedMonster["monster_id"].Number;
		evoAllyBoxData.current_exp = (int)evolvedMonster["current_exp"].Number;
		evoAllyBoxData.current_level = (int)evolvedMonster["current_level"].Number;
		evoAllyBoxData.extra_attack = (int)evolvedMonster["extra_attack"].Number;
		evoAllyBoxData.extra_hp = (int)evolvedMonster["extra_hp"].Number;
		evoAllyBoxData.extra_luck = (int)evolvedMonster["extra_luck"].Number;
		evoAllyBoxData.extra_speed = evolvedMonster["extra_speed"].Number;
		evoAllyBoxData.is_lock = evolvedMonster["is_lock"].Boolean;
		evoAllyBoxData.obtained_timestamp = evolvedMonster["obtained_timestamp"].Str;

        allyBoxes.Add(evoAllyBoxData);
		
		dataToUpdate["ally_boxes"] = allyBoxes;
		
		// send owned evo items data
		List<OwnedEvolutionItem> ownedEvoItems = new List<OwnedEvolutionItem>();
		
		for (i = 0; i < playerData["owned_evolution_items"].Array.Length; ++i)
		{
			ownedEvoItems.Add(new OwnedEvolutionItem());
			ownedEvoItems[i].id = (int)playerData["owned_evolution_items"].Array[i].Obj["id"].Number;
			ownedEvoItems[i].amount = (int)playerData["owned_evolution_items"].Array[i].Obj["amount"].Number;
			ownedEvoItems[i].player_id = (int)playerData["owned_evolution_items"].Array[i].Obj["player_id"].Number;
			ownedEvoItems[i].evolution_item_id = (int)playerData["owned_evolution_items"].Array[i].Obj["evolution_item_id"].Number;
		}
		
		// The index map turns each evoItems id into a position in the cached owned_evolution_items
		// array, and ownedEvoItems was filled in that same order. An id missing from the map
		// throws KeyNotFoundException before any request is made.
		Dictionary<int, int> evoItemListIndex = DBManager.Instance.GetEvolutionItemIdListIndex();
		for (i = 0; i < evoItems.Count; ++i)
		{
			ownedEvoItems[evoItemListIndex[evoItems[i].id]].amount -= evoItems[i].amount;
		}
		
		dataToUpdate["owned_evolution_items"] = ownedEvoItems;
		
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(JsonWriter.Serialize(dataToUpdate));
		
		WWW dload = new WWW("https://api.game-server.example/v1/players/" + DBManager.Instance.GetPlayerId(), bytes, headers);
		
		LogUrl(dload.url);
		
		yield return dload;
		
		if (dload.error != null && dload.error != string.Empty)
		{
			LogError(dload.error);
			yield return StartCoroutine(HideLoadingWindow(false));

			if (!IsServerUnderMaintenance(dload.error, dload.responseHeaders))
			{
				failCallback(dload.error);
			}
		}
		else
		{
			// On success the order is completeCallback, UpdateBoxId,
			// LocalSaveManager.CleanUpMonsterIds, and only then the overlay hide.
			GA.API.Design.NewEvent(CustomDesignEvent.GenerateFeatureUsageEvent(FeatureUsageType.Evolution));
			LogSuccess(dload.text);
			//make sure when they are done with this, continue the coroutine, before it terminates
			completeCallback(dload.text);
			DBManager.Instance.UpdateBoxId();
			LocalSaveManager.Instance.CleanUpMonsterIds();
			yield return StartCoroutine(HideLoadingWindow(true));
		}
	}
	
	/// <summary>
	/// Sends the given evolution item array as the whole owned items list, together with the login
	/// time; amounts go exactly as passed, with no clamp or adjustment.
	/// </summary>
	public IEnumerator UpdatePlayerDataForEvolutionItems(JSONArray evoItemsData, GenericDelegate<string> completeCallback, GenericDelegate<string> failCallback)
	{
		yield return StartCoroutine(ShowLoadingWindow());
		
		Hashtable dataToUpdate = new Hashtable();

		// send owned evo items data
		List<OwnedEvolutionItem> ownedEvoItems = new List<OwnedEvolutionItem>();
		
		for (int i = 0; i < evoItemsData.Length; ++i)
		{
			ownedEvoItems.Add(new OwnedEvolutionItem());
			ownedEvoItems[i].id = (int)evoItemsData[i].Obj["id"].Number;
			ownedEvoItems[i].amount = (int)evoItemsData[i].Obj["amount"].Number;
			ownedEvoItems[i].player_id = (int)evoItemsData[i].Obj["player_id"].Number;
			ownedEvoItems[i].evolution_item_id = (int)evoItemsData[i].Obj["evolution_item_id"].Number;
		}
		
		dataToUpdate["owned_evolution_items"] = ownedEvoItems;

        dataToUpdate["login_time"] = DBManager.Instance.GetFormattedTimeStamp();

		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(JsonWriter.Serialize(dataToUpdate));
		
		WWW dload = new WWW("https://api.game-server.example/v1/players/" + DBManager.Instance.GetPlayerId(), bytes, headers);
		
		LogUrl(dload.url);
		
		yield return dload;
		
		if (dload.error != null && dload.error != string.Empty)
		{
			LogError(dload.error);
			yield return StartCoroutine(HideLoadingWindow(false));

			if (!IsServerUnderMaintenance(dload.error, dload.responseHeaders))
			{
				failCallback(dload.error);
			}
		}
		else
		{
			LogSuccess(dload.text);
			yield return StartCoroutine(HideLoadingWindow(true));
			//make sure when they are done with this, continue the coroutine, before it terminates
			completeCallback(dload.text);
		}
	}
	
	/// <summary>
	/// Deletes each sold box and raises gold by goldEarned: a cached 3000 plus 450 sends 3450.
	/// </summary>
	public IEnumerator UpdatePlayerDataForSellMonsters(List<int> boxIds, int goldEarned, GenericDelegate<string> completeCallback, GenericDelegate<string> failCallback)
	{
		yield return StartCoroutine(ShowLoadingWindow());
		
		JSONArray allyBoxedData = DBManager.Instance.GetPlayerData()["ally_boxes"].Array;
		
		Hashtable dataToUpdate = new Hashtable();
		dataToUpdate["gold"] = DBManager.Instance.GetPlayerGold() + goldEarned;
        dataToUpdate["login_time"] = DBManager.Instance.GetFormattedTimeStamp();
		
		List<object> tempAllyBox = new List<object>();
		
		for (int i = 0; i < boxIds.Count; ++i)
		{
			AllyBoxDeletionData deleteData = new AllyBoxDeletionData();
			// Box ids are mapped here through GetUpdatedBoxId, while fusion uses
			// GetAllyBoxListIndexFromBoxId; the result indexes the cached ally_boxes array. Unlike
			// fusion, no box id is skipped.
			deleteData.id = (int)allyBoxedData[DBManager.Instance.GetUpdatedBoxId(boxIds[i])].Obj["id"].Number;
			tempAllyBox.Add(deleteData);
		}
		
		dataToUpdate["ally_boxes"] = tempAllyBox;

		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(JsonWriter.Serialize(dataToUpdate));

		WWW dload = new WWW("https://api.game-server.example/v1/players/" + DBManager.Instance.GetPlayerId(), bytes, headers);

		LogUrl(dload.url);

		yield return dload;
		
		if (dload.error != null && dload.error != string.Empty)
		{
			LogError(dload.error);
			yield return StartCoroutine(HideLoadingWindow(false));

			if (!IsServerUnderMaintenance(dload.error, dload.responseHeaders))
			{
				failCallback(dload.error);
			}
		}
		else
		{
			// completeCallback runs after the overlay hides, followed by UpdateBoxId and
			// CleanUpMonsterIds.
			GA.API.Design.NewEvent(CustomDesignEvent.GenerateFeatureUsageEvent(FeatureUsageType.Sell));
			LogSuccess(dload.text);
			yield return StartCoroutine(HideLoadingWindow(true));
			//make sure when they are done with this, continue the coroutine, before it terminates
			completeCallback(dload.text);
			DBManager.Instance.UpdateBoxId();
			LocalSaveManager.Instance.CleanUpMonsterIds();
		}
	}
	#endregion
	
	#region Launcher
	/// <summary>
	/// No body is passed, so WWW sends a GET to refill_stamina; the reply text goes straight to
	/// completeCallback.
	/// </summary>
	public IEnumerator UpdatePlayerDataForRecoverStaminaMagicStone(GenericDelegate<string> completeCallback, GenericDelegate<string> failCallback)
	{
		yield return StartCoroutine(ShowLoadingWindow());

		Hashtable dataToUpdate = new Hashtable();

		WWW dload = new WWW("https://api.game-server.example/v1/players/" + DBManager.Instance.GetPlayerId() + "/refill_stamina", null, headers);

		LogUrl(dload.url);
		yield return dload;
		
		
		if (dload.error != null && dload.error != string.Empty)
		{
			LogError(dload.error);
			yield return StartCoroutine(HideLoadingWindow(false));

			if (!IsServerUnderMaintenance(dload.error, dload.responseHeaders))
			{
				failCallback(dload.error);
			}
		}
		else
		{
			GA.API.Design.NewEvent(CustomDesignEvent.GenerateFeatureUsageEvent(FeatureUsageType.RestoreStamina));
			LogSuccess(dload.text);
			yield return StartCoroutine(HideLoadingWindow(true));
			//make sure when they are done with this, continue the coroutine, before it terminates
			completeCallback(dload.text);
		}
	}
	
	/// <summary>
	/// Raises ally box capacity by 5 and lowers magic stones by 1 in one request: capacity 20 with
	/// 10 stones sends 25 and 9.
	/// </summary>
	public IEnumerator UpdatePlayerDataForExpandingPartySize(GenericDelegate<string> completeCallback, GenericDelegate<string> failCallback)
	{
		yield return StartCoroutine(ShowLoadingWindow());

		Hashtable dataToUpdate = new Hashtable();
		dataToUpdate["ally_box_capacity"] = DBManager.Instance.GetAllyBoxCapacity() + 5;
		dataToUpdate["magic_stones"] = DBManager.Instance.GetMagicStoneAmount() - 1;

		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(JsonWriter.Serialize(dataToUpdate));

		WWW dload = new WWW("https://api.game-server.example/v1/players/" + DBManager.Instance.GetPlayerId(), bytes, headers);

		LogUrl(dload.url);
		yield return dload;


		if (dload.error != null && dload.error != string.Empty)
		{
			LogError(dload.error);
			yield return StartCoroutine(HideLoadingWindow(false));

			if (!IsServerUnderMaintenance(dload.error, dload.responseHeaders))
			{
				failCallback(dload.error);
			}
		}
		else
		{
			GA.API.Design.NewEvent(CustomDesignEvent.GenerateFeatureUsageEvent(FeatureUsageType.ExpandCapacity));
			LogSuccess(dload.text);
			yield return StartCoroutine(HideLoadingWindow(true));
			//make sure when they are done with this, continue the coroutine, before it terminates
			completeCallback(dload.text);
		}
	}
	
	/// <summary>
	/// Sends the cached magic stone count unchanged, so a purchase must already be applied in
	/// DBManager for the server to receive the new total.
	/// </summary>
	public IEnumerator UpdatePlayerDataForBoughtMagicStone(GenericDelegate<string> completeCallback, GenericDelegate<string> failCallback)
	{
		yield return StartCoroutine(ShowLoadingWindow());

		Hashtable dataToUpdate = new Hashtable();
		dataToUpdate["magic_stones"] = DBManager.Instance.GetMagicStoneAmount();
		
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(JsonWriter.Serialize(dataToUpdate));

		WWW dload = new WWW("https://api.game-server.example/v1/players/" + DBManager.Instance.GetPlayerId(), bytes, headers);

		LogUrl(dload.url);
		yield return dload;
		
		
		if (dload.error != null && dload.error != string.Empty)
		{
			LogError(dload.error);
			yield return StartCoroutine(HideLoadingWindow(false));

			if (!IsServerUnderMaintenance(dload.error, dload.responseHeaders))
			{
				failCallback(dload.error);
			}
		}
		else
		{
			LogSuccess(dload.text);
			yield return StartCoroutine(HideLoadingWindow(true));
			//make sure when they are done with this, continue the coroutine, before it terminates
			completeCallback(dload.text);
		}
	}
	#endregion
	
	#region Summon
	/// <summary>
	/// Lowers magic stones and friend points by the amounts used and adds one default ally box per
	/// summoned monster id. Example: 30 stones with 5 used and 200 friend points with 0 used send
	/// 25 and 200.
	/// </summary>
	public IEnumerator UpdatePlayerDataForSummon(List<int> monsterIds, int friendPointUsed, int magicStoneUsed, GenericDelegate<string> completeCallback, GenericDelegate<string> failCallback)
	{
		yield return StartCoroutine(ShowLoadingWindow());

		Hashtable dataToUpdate = new Hashtable();
		dataToUpdate["magic_stones"] = DBManager.Instance.GetMagicStoneAmount() - magicStoneUsed;
		dataToUpdate["friend_points"] = DBManager.Instance.GetFriendPointAmount() - friendPointUsed;
        dataToUpdate["login_time"] = DBManager.Instance.GetFormattedTimeStamp();
		
		List<AllyBoxData> monsterData = new List<AllyBoxData>();
		
		for (int i = 0; i < monsterIds.Count; ++i)
		{
			monsterData.Add(new AllyBoxData());
			monsterData[i].monster_id = monsterIds[i];
			monsterData[i].id = Constants.defaultId;
		}
		
		dataToUpdate["ally_boxes"] = monsterData;
		
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(JsonWriter.Serialize(dataToUpdate));

		WWW dload = new WWW("https://api.game-server.example/v1/players/" + DBManager.Instance.GetPlayerId(), bytes, headers);

		LogUrl(dload.url);
		yield return dload;

		if (dload.error != null && dload.error != string.Empty)
		{
			LogError(dload.error);
			yield return StartCoroutine(HideLoadingWindow(false));

			if (!IsServerUnderMaintenance(dload.error, dload.responseHeaders))
			{
				failCallback(dload.error);
			}
		}
		else
		{
			// The event type is FriendPoint whenever any friend points were spent, and MagicStone
			// otherwise, including when both amounts are 0.
			GA.API.Design.NewEvent(CustomDesignEvent.GenerateGachaEvent((friendPointUsed > 0) ? GachaType.FriendPoint : GachaType.MagicStone));
			LogSuccess(dload.text);
			yield return StartCoroutine(HideLoadingWindow(true));
			//make sure when they are done with this, continue the coroutine, before it terminates
			completeCallback(dload.text);
			DBManager.Instance.UpdateBoxId();
		}
	}
	
	/// <summary>
	/// Same request as the list overload, but with exactly one new ally box.
	/// </summary>
	public IEnumerator UpdatePlayerDataForSummon(int monsterId, int friendPointUsed, int magicStoneUsed, GenericDelegate<string> completeCallback, GenericDelegate<string> failCallback)
	{
		yield return StartCoroutine(ShowLoadingWindow());

		Hashtable dataToUpdate = new Hashtable();
		dataToUpdate["magic_stones"] = DBManager.Instance.GetMagicStoneAmount() - magicStoneUsed;
		dataToUpdate["friend_points"] = DBManager.Instance.GetFriendPointAmount() - friendPointUsed;
        dataToUpdate["login_time"] = DBManager.Instance.GetFormattedTimeStamp();
		
		List<AllyBoxData> monsterData = new List<AllyBoxData>();
		monsterData.Add(new AllyBoxData());
		monsterData[0].monster_id = monsterId;
		monsterData[0].id = Constants.defaultId;
		
		dataToUpdate["ally_boxes"] = monsterData;
		
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(JsonWriter.Serialize(dataToUpdate));

		WWW dload = new WWW("https://api.game-server.example/v1/players/" + DBManager.Instance.GetPlayerId(), bytes, headers);

		LogUrl(dload.url);
		yield return dload;

		if (dload.error != null && dload.error != string.Empty)
		{
			LogError(dload.error);
			yield return StartCoroutine(HideLoadingWindow(false));

			if (!IsServerUnderMaintenance(dload.error, dload.responseHeaders))
			{
				failCallback(dload.error);
			}
		}
		else
		{
			GA.API.Design.NewEvent(CustomDesignEvent.GenerateGachaEvent((friendPointUsed > 0) ? GachaType.FriendPoint : GachaType.MagicStone));
			LogSuccess(dload.text);
			yield return StartCoroutine(HideLoadingWindow(true));
			//make sure when they are done with this, continue the coroutine, before it terminates
			completeCallback(dload.text);
			DBManager.Instance.UpdateBoxId();
		}
	}
	#endregion

	#region Party
	/// <summary>
	/// Rewrites party membership. Party i keeps the id and player_id of the i-th cached party and
	/// gets the box ids in boxIds[i], in order. boxIds must have no more entries than the cached
	/// parties array, since that array is indexed by position.
	/// </summary>
	public IEnumerator UpdatePlayerDataForTeamUp(List<List<int>> boxIds, GenericDelegate<string> completeCallback, GenericDelegate<string> failCallback)
	{
		yield return StartCoroutine(ShowLoadingWindow());
		
		Hashtable dataToUpdate = new Hashtable();

        dataToUpdate["login_time"] = DBManager.Instance.GetFormattedTimeStamp();

		JSONArray tempPartyData = DBManager.Instance.GetPlayerData()["parties"].Array;

		List<PartyNetworkData> parties = new List<PartyNetworkData>();

		for (int i = 0; i < boxIds.Count; ++i)
		{
			parties.Add(new PartyNetworkData());
			parties[i].id = (int)tempPartyData[i].Obj["id"].Number;
			parties[i].player_id = (int)tempPartyData[i].Obj["player_id"].Number;
			for (int j = 0; j < boxIds[i].Count; ++j)
			{
				parties[i].monster_box_id.Add(boxIds[i][j]);
			}
		}

		dataToUpdate["parties"] = parties;

		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(JsonWriter.Serialize(dataToUpdate));

		WWW dload = new WWW("https://api.game-server.example/v1/players/" + DBManager.Instance.GetPlayerId(), bytes, headers);

		LogUrl(dload.url);

		yield return dload;

		if (dload.error != null && dload.error != string.Empty)
		{
			LogError(dload.error);
			yield return StartCoroutine(HideLoadingWindow(false));

			if (!IsServerUnderMaintenance(dload.error, dload.responseHeaders))
			{
				failCallback(dload.error);
			}
		}
		else
		{
			LogSuccess(dload.text);
			yield return StartCoroutine(HideLoadingWindow(true));
			//make sure when they are done with this, continue the coroutine, before it terminates
			completeCallback(dload.text);
		}
	}
	#endregion

	#region Verify Friend Request
	/// <summary>
	/// POSTs the given ids under friends to the current player's friends endpoint.
	/// </summary>
	public IEnumerator AcceptFriendRequests(List<int> requestIds, GenericDelegate<string> completeCallback, GenericDelegate<string> failCallback)
	{
		yield return StartCoroutine(ShowLoadingWindow());
		
		Hashtable dataToUpdate = new Hashtable();
		dataToUpdate["friends"] = requestIds;
		
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(JsonWriter.Serialize(dataToUpdate));
		
		WWW dload = new WWW("https://api.game-server.example/v1/players/" + DBManager.Instance.GetPlayerId() + "/friends", bytes, headers);
		
		LogUrl(dload.url);
		
		yield return dload;
		
		if (dload.error != null && dload.error != string.Empty)
		{
			LogError(dload.error);
			yield return StartCoroutine(HideLoadingWindow(false));

			if (!IsServerUnderMaintenance(dload.error, dload.responseHeaders))
			{
				failCallback(dload.error);
			}
		}
		else
		{
			LogSuccess(dload.text);
			yield return StartCoroutine(HideLoadingWindow(true));
			//make sure when they are done with this, continue the coroutine, before it terminates
			completeCallback(dload.text);
		}
	}
	
	/// <summary>
	/// POSTs the given ids under friend_requests to the current player's reject_requests endpoint.
	/// </summary>
	public IEnumerator RejectFriendRequests(List<int> requestIds, GenericDelegate<string> completeCallback, GenericDelegate<string> failCallback)
	{
		yield return StartCoroutine(ShowLoadingWindow());
		
		Hashtable dataToUpdate = new Hashtable();
		dataToUpdate["friend_requests"] = requestIds;
		
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(JsonWriter.Serialize(dataToUpdate));
		
		WWW dload = new WWW("https://api.game-server.example/v1/players/" + DBManager.Instance.GetPlayerId() + "/reject_requests", bytes, headers);
		
		LogUrl(dload.url);
		
		yield return dload;
		
		if (dload.error != null && dload.error != string.Empty)
		{
			LogError(dload.error);
			yield return StartCoroutine(HideLoadingWindow(false));

			if (!IsServerUnderMaintenance(dload.error, dload.responseHeaders))
			{
				failCallback(dload.error);
			}
		}
		else
		{
			LogSuccess(dload.text);
			yield return StartCoroutine(HideLoadingWindow(true));
			//make sure when they are done with this, continue the coroutine, before it terminates
			completeCallback(dload.text);
		}
	}

	/// <summary>
	/// Sends several friend ids at once to delete_friends; the int overload builds the same body
	/// for a single id.
	/// </summary>
	public IEnumerator DeleteFriend(List<int> requestIds, GenericDelegate<string> completeCallback, GenericDelegate<string> failCallback)
	{
		yield return StartCoroutine(ShowLoadingWindow());
		
		Hashtable dataToUpdate = new Hashtable();
		dataToUpdate["friends"] = requestIds;
		
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(JsonWriter.Serialize(dataToUpdate));
		
		WWW dload = new WWW("https://api.game-server.example/v1/players/" + DBManager.Instance.GetPlayerId() + "/delete_friends", bytes, headers);
		
		LogUrl(dload.url);
		
		yield return dload;
		
		if (dload.error != null && dload.error != string.Empty)
		{
			LogError(dload.error);
			yield return StartCoroutine(HideLoadingWindow(false));

			if (!IsServerUnderMaintenance(dload.error, dload.responseHeaders))
			{
				failCallback(dload.error);
			}
		}
		else
		{
			LogSuccess(dload.text);
			yield return StartCoroutine(HideLoadingWindow(true));
			//make sure when they are done with this, continue the coroutine, before it terminates
			completeCallback(dload.text);
		}
	}
	#endregion
	
	#region Mission
	/// <summary>
	/// Applies one mission reward to the totals it sends, then sends the claimed mission state.
	/// Evolution items add rewardAmount to the item mapped from rewardId, gold adds it, and friend
	/// points add it capped at the maximum. A monster reward adds one default ally box for
	/// rewardId, and every other reward type adds magic stones.
	/// </summary>
	public IEnumerator UpdatePlayerDataForMissionClaimed(MissionData missionData, GenericDelegate<string> completeCallback, GenericDelegate<string> failCallback)
	{
		yield return StartCoroutine(ShowLoadingWindow());

		Hashtable dataToUpdate = new Hashtable();
		if (missionData.rewardType == RewardType.Evolution)
		{
			JSONArray evoItemsData = DBManager.Instance.GetPlayerData()["owned_evolution_items"].Array;
			List<OwnedEvolutionItem> ownedEvoItems = new List<OwnedEvolutionItem>();
			for (int i = 0; i < evoItemsData.Length; ++i)
			{
				ownedEvoItems.Add(new OwnedEvolutionItem());
				ownedEvoItems[i].id = (int)evoItemsData[i].Obj["id"].Number;
				ownedEvoItems[i].player_id = (int)evoItemsData[i].Obj["player_id"].Number;
				ownedEvoItems[i].evolution_item_id = (int)evoItemsData[i].Obj["evolution_item_id"].Number;
				ownedEvoItems[i].amount = (int)evoItemsData[i].Obj["amount"].Number;
			}
			// Example: an item owned 3 times with a reward of 2 is sent as 5. A rewardId missing
			// from the index map throws before anything is sent.
			ownedEvoItems[DBManager.Instance.GetEvolutionItemIdListIndex()[missionData.rewardId]].amount += missionData.rewardAmount;
			dataToUpdate["owned_evolution_items"] = ownedEvoItems;
		}
		else if (missionData.rewardType == RewardType.Gold)
		{
			dataToUpdate["gold"] = DBManager.Instance.GetPlayerGold() + missionData.rewardAmount;
		}
		else if (missionData.rewardType == RewardType.FriendPoint)
		{
			// Example: 950 points plus a 100 reward with a maximum of 1000 sends 1000.
			dataToUpdate["friend_points"] = Mathf.Min(DBManager.Instance.GetFriendPointAmount() + missionData.rewardAmount, DBManager.Instance.GetMaxFriendPointAmount());
		}
		else if (missionData.rewardType == RewardType.Monster)
		{
			dataToUpdate["ally_boxes"] = new List<Hashtable>();
			(dataToUpdate["ally_boxes"] as List<Hashtable>).Add(GetMonsterHashtable(missionData.rewardId));
		}
		else
		{
			// Any reward type not matched above lands here, not only magic stones.
			dataToUpdate["magic_stones"] = DBManager.Instance.GetMagicStoneAmount() + missionData.rewardAmount;
		}
		
		// DBManager.ClaimMission runs before the request is sent, so it runs even when the request
		// later fails. Its result is wrapped in a JSONObject, and the mission's id and three id
		// lists are copied into the body.
		JSONObject tempMission = new JSONObject(DBManager.Instance.ClaimMission(missionData.id));
		MissionNetworkData missionNetworkData = new MissionNetworkData();
		missionNetworkData.id = (int)tempMission["id"].Number;
		int j = 0;
		for (j = 0; j < tempMission["activated"].Array.Length; ++j)
		{
			missionNetworkData.activated.Add((int)tempMission["activated"].Array[j].Number);
		}
		for (j = 0; j < tempMission["completed"].Array.Length; ++j)
		{
			missionNetworkData.completed.Add((int)tempMission["completed"].Array[j].Number);
		}
		for (j = 0; j < tempMission["claimed"].Array.Length; ++j)
		{
			missionNetworkData.claimed.Add((int)tempMission["claimed"].Array[j].Number);
		}
		dataToUpdate["mission"] = missionNetworkData;

		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(JsonWriter.Serialize(dataToUpdate));

		WWW dload = new WWW("https://api.game-server.example/v1/players/" + DBManager.Instance.GetPlayerId(), bytes, headers);

		LogUrl(dload.url);
		yield return dload;

		if (dload.error != null && dload.error != string.Empty)
		{
			LogError(dload.error);
			yield return StartCoroutine(HideLoadingWindow(false));

			if (!IsServerUnderMaintenance(dload.error, dload.responseHeaders))
			{
				failCallback(dload.error);
			}
		}
		else
		{
			LogSuccess(dload.text);
			yield return StartCoroutine(HideLoadingWindow(true));
			//make sure when they are done with this, continue the coroutine, before it terminates
			completeCallback(dload.text);
		}
	}

	/// <summary>
	/// Claims a mission and adds amount to the cached magic stones in one request: 40 plus 5 sends
	/// 45. As in UpdatePlayerDataForMissionClaimed, ClaimMission runs before the request.
	/// </summary>
	public IEnumerator UpdatePlayerDataForMissionMagicStone(int missionId, int amount, GenericDelegate<string> completeCallback, GenericDelegate<string> failCallback)
	{
		yield return StartCoroutine(ShowLoadingWindow());

		Hashtable dataToUpdate = new Hashtable();
		
		int magicStones = (int)(DBManager.Instance.GetPlayerData()["magic_stones"].Number) + amount;
		
		dataToUpdate["magic_stones"] = magicStones;
		
		JSONObject tempMission = new JSONObject(DBManager.Instance.ClaimMission(missionId));
		MissionNetworkData missionData = new MissionNetworkData();
		missionData.id = (int)tempMission["id"].Number;
		int j = 0;
		for (j = 0; j < tempMission["activated"].Array.Length; ++j)
		{
			missionData.activated.Add((int)tempMission["activated"].Array[j].Number);
		}
		for (j = 0; j < tempMission["completed"].Array.Length; ++j)
		{
			missionData.completed.Add((int)tempMission["completed"].Array[j].Number);
		}
		for (j = 0; j < tempMission["claimed"].Array.Length; ++j)
		{
			missionData.claimed.Add((int)tempMission["claimed"].Array[j].Number);
		}
		dataToUpdate["mission"] = missionData;
		
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(JsonWriter.Serialize(dataToUpdate));

		WWW dload = new WWW("https://api.game-server.example/v1/players/" + DBManager.Instance.GetPlayerId(), bytes, headers);

		LogUrl(dload.url);
		yield return dload;

		if (dload.error != null && dload.error != string.Empty)
		{
			LogError(dload.error);
			yield return StartCoroutine(HideLoadingWindow(false));

			if (!IsServerUnderMaintenance(dload.error, dload.responseHeaders))
			{
				failCallback(dload.error);
			}
		}
		else
		{
			LogSuccess(dload.text);
			yield return StartCoroutine(HideLoadingWindow(true));
			//make sure when they are done with this, continue the coroutine, before it terminates
			completeCallback(dload.text);
		}
	}
	#endregion
	
	#region Messages
	/// <summary>
	/// Claims a message's reward, chosen by the reward_type string with the same rules as mission
	/// rewards. Those rules include the friend point cap and the fall-through to magic stones for
	/// unmatched types. The message is sent back with is_claimed set to true.
	/// </summary>
	public IEnumerator UpdateMessageRead(Message messageData, GenericDelegate<string> completeCallback, GenericDelegate<string> failCallback)
	{
		yield return StartCoroutine(ShowLoadingWindow());
		
		Hashtable dataToUpdate = new Hashtable();

		if (messageData.reward_type == "EvolutionItem")
		{
			JSONArray evoItemsData = DBManager.Instance.GetPlayerData()["owned_evolution_items"].Array;
			List<OwnedEvolutionItem> ownedEvoItems = new List<OwnedEvolutionItem>();
			for (int i = 0; i < evoItemsData.Length; ++i)
			{
				ownedEvoItems.Add(new OwnedEvolutionItem());
				ownedEvoItems[i].id = (int)evoItemsData[i].Obj["id"].Number;
				ownedEvoItems[i].player_id = (int)evoItemsData[i].Obj["player_id"].Number;
				ownedEvoItems[i].evolution_item_id = (int)evoItemsData[i].Obj["evolution_item_id"].Number;
				ownedEvoItems[i].amount = (int)evoItemsData[i].Obj["amount"].Number;
			}
			// Example: an item owned 4 times with a reward_amount of 3 is sent as 7. A reward_id
			// missing from the index map throws before the request.
			ownedEvoItems[DBManager.Instance.GetEvolutionItemIdListIndex()[messageData.reward_id]].amount += messageData.reward_amount;
			dataToUpdate["owned_evolution_items"] = ownedEvoItems;
		}
		else if (messageData.reward_type == "Gold")
		{
			dataToUpdate["gold"] = DBManager.Instance.GetPlayerGold() + messageData.reward_amount;
		}
		else if (messageData.reward_type == "FriendPoint")
		{
			dataToUpdate["friend_points"] = Mathf.Min(DBManager.Instance.GetFriendPointAmount() + messageData.reward_amount, DBManager.Instance.GetMaxFriendPointAmount());
		}
		else if (messageData.reward_type == "Monster")
		{
			dataToUpdate["ally_boxes"] = new List<Hashtable>();
			(dataToUpdate["ally_boxes"] as List<Hashtable>).Add(GetMonsterHashtable(messageData.reward_id));
		}
		else
		{
			dataToUpdate["magic_stones"] = DBManager.Instance.GetMagicStoneAmount() + messageData.reward_amount;
		}
		
		List<Message> messages = new List<Message>();
		// is_claimed is set before sending, whatever the request's outcome.
		messageData.is_claimed = true;
		messages.Add(messageData);
		dataToUpdate["messages"] = messages;
		
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(JsonWriter.Serialize(dataToUpdate));

		WWW dload = new WWW("https://api.game-server.example/v1/players/" + DBManager.Instance.GetPlayerId(), bytes, headers);

		yield return dload;
		
		if(dload.error != null && dload.error != string.Empty)
		{
			yield return StartCoroutine(HideLoadingWindow(false));

			if (!IsServerUnderMaintenance(dload.error, dload.responseHeaders))
			{
				failCallback(dload.error);
			}
		}
		else
		{
			yield return StartCoroutine(HideLoadingWindow(true));
			completeCallback(dload.text);
		}
	}
	
	/// <summary>
	/// POSTs the message ids to delete_messages and, only after success, removes each id's read
	/// record from LocalSaveManager, so a failed request leaves local read state as it was.
	/// </summary>
	public IEnumerator DeleteMessage(List<int> messageToDelete, GenericDelegate<string> completeCallback, GenericDelegate<string> failCallback)
	{
		yield return StartCoroutine(ShowLoadingWindow());
		
		Hashtable dataToUpdate = new Hashtable();
		dataToUpdate["messages"] = messageToDelete;

		for (int i = 0; i < messageToDelete.Count; ++i)
		{
			Debug.Log("message id" + messageToDelete[i]);
		}

		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(JsonWriter.Serialize(dataToUpdate));

		WWW dload = new WWW("https://api.game-server.example/v1/players/" + DBManager.Instance.GetPlayerId() + @"/delete_messages", bytes, headers);

		LogUrl(dload.url);
		yield return dload;
		
		if(dload.error != null && dload.error != string.Empty)
		{
			LogError(dload.error);
			yield return StartCoroutine(HideLoadingWindow(false));

			if (!IsServerUnderMaintenance(dload.error, dload.responseHeaders))
			{
				failCallback(dload.error);
			}
		}
		else
		{
			LogSuccess(dload.text);
			for (int i = 0; i < messageToDelete.Count; ++i)
			{
				LocalSaveManager.Instance.RemoveMessageRead(messageToDelete[i]);
			}
			yield return StartCoroutine(HideLoadingWindow(true));
			//make sure when they are done with this, continue the coroutine, before it terminates
			completeCallback(dload.text);
		}
	}
	#endregion

	#region Helper
	/// <summary>
	/// Fetches helper data for the current player with a GET; the body goes to completeCallback
	/// with no status check.
	/// </summary>
	public IEnumerator GetHelperData(GenericDelegate<string> completeCallback, GenericDelegate<string> failCallback)
	{
		yield return StartCoroutine(ShowLoadingWindow());

		WWW dload = new WWW(@"https://api.game-server.example/v1/helpers/" + DBManager.Instance.GetPlayerId().ToString(), null, headers);

		yield return dload;
		
		if(dload.error != null && dload.error != string.Empty)
		{
			yield return StartCoroutine(HideLoadingWindow(false));

			if (!IsServerUnderMaintenance(dload.error, dload.responseHeaders))
			{
				failCallback(dload.error);
			}
		}
		else
		{
			LogSuccess(dload.text);
			yield return StartCoroutine(HideLoadingWindow(true));
			//make sure when they are done with this, continue the coroutine, before it terminates
			completeCallback(dload.text);
		}
	}
	
	/// <summary>
	/// Reports a used helper with no overlay and no callbacks. On any error it starts a fresh copy
	/// of itself with the same helper id, so it keeps resending until one request succeeds.
	/// Maintenance replies are not checked here.
	/// </summary>
	public IEnumerator UpdateHelperUsed(int helperId)
	{
		Hashtable dataToUpdate = new Hashtable();
		List<HelperId> id = new List<HelperId>();
		
		// The helper id is passed to HelperId as its decimal string.
		id.Add(new HelperId(helperId.ToString()));
		dataToUpdate["helpers"] = id;
		
		
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(JsonWriter.Serialize(dataToUpdate));

		WWW dload = new WWW(@"https://api.game-server.example/v1/helpers/" + DBManager.Instance.GetPlayerId().ToString() + "/rewards", bytes, headers);
		
		yield return dload;
		
		if(dload.error != null && dload.error != string.Empty)
		{
			StartCoroutine(UpdateHelperUsed(helperId));
		}
		else
		{
			LogSuccess(dload.text);
		}
	}
	#endregion

	/// <summary>
	/// True once more minutes have passed since lastTimeStaticDataUpdated than
	/// Constants.totalMinutesToUpdateStaticData. Example: with a threshold of 60, 75 minutes after
	/// the last successful fetch returns true, and exactly 60 returns false.
	/// </summary>
	public bool IsRequiredToUpdateStaticData()
	{
		return DBManager.Instance.GetTimeDifferenceToNow(lastTimeStaticDataUpdated).TotalMinutes > Constants.totalMinutesToUpdateStaticData;
	}
}
