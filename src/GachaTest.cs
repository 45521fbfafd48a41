/*
 * Lets a tester download summon and monster data, then simulate repeated "rare" summons with
 * either of two roll methods and show grouped results. OnGUI offers only the download until
 * FetchStaticData has checked the response and InitData has built the lookup dictionaries. Each
 * summon press then calls the OLD or NEW picker once per count. A picker first asks IsSummonEvent,
 * then picks a tier and a random monster id from that tier. RenderResults groups the ResultData,
 * names monsters through GetMonsterName, and stores the text that OnGUI draws.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class GachaTest : MonoBehaviour {
	
	bool _dataFetched;
	bool _isDownloading;
	bool _repeatControl;
	
	bool _oldMethod = true;
	string result = string.Empty;
	int _summonCount = 1;
	
	private JSONArray summonData;
	private JSONArray monsterData;
	
	/// <summary>
	/// Filled in Awake and sent with the request in FetchStaticData.
	/// </summary>
	private Dictionary<string, string> headers = new Dictionary<string, string>();
	/// <summary>
	/// Maps each summon "type" string to its position in summonData, so summonIndex["rare"] throws
	/// if the server sent no such type.
	/// </summary>
	private Dictionary<string, int> summonIndex = new Dictionary<string, int>();
	private Dictionary<int, int> monsterIdListIndex = new Dictionary<int, int>();
	
	#region unity
	private void Awake() {
		headers["Content-Type"] = "application/json";
		headers["Accept"] = "application/json";
		headers["App-key"] = "YOUR_APP_KEY";
		headers["App-secret"] = "YOUR_APP_SECRET";
	}
	
	private void OnGUI() {
		// Until data loads, only the download button is drawn, greyed out while a download runs;
		// the early return skips every control that reads summonData.
		if(!_dataFetched) {
			if(_isDownloading) {
				GUI.enabled = false;
			}
			if(GUI.Button(new Rect(0, 0, Screen.width *.3f, Screen.width *.1f), _isDownloading ? "Downloading..." : "Download data") && !_isDownloading) {
				StartCoroutine(FetchStaticData());
			}
			return;
		}
		
		GUI.enabled = true;
		if(GUI.Button(new Rect(0, 0, Screen.width *.3f, Screen.width *.1f), _oldMethod ? "Current method" : "New method")) {
			_oldMethod = !_oldMethod;
		}
		// RepeatButton reports true on every frame it is held; _repeatControl and RepeatDelay
		// limit changes to one every 0.2 seconds, and the count never drops below 1.
		if(GUI.RepeatButton(new Rect(Screen.width *.35f, Screen.height *.15f, Screen.width *.1f, Screen.width *.1f), "-") && !_repeatControl) {
			_summonCount = Mathf.Max(1, _summonCount -1);
			_repeatControl = true;
			StartCoroutine(RepeatDelay());
		}
		if(GUI.RepeatButton(new Rect(Screen.width *.45f, Screen.height *.15f, Screen.width *.1f, Screen.width *.1f), "+") && !_repeatControl) {
			_summonCount++;
			_repeatControl = true;
			StartCoroutine(RepeatDelay());
		}
		if(GUI.Button(new Rect(0, Screen.height *.15f, Screen.width *.3f, Screen.width *.1f), string.Concat("Summon rare x", _summonCount))) {
			List<ResultData> results = new List<ResultData>();
			for(int i=0;i<_summonCount;i++) {
				if(_oldMethod) {
					results.Add(GetSummonMonsterOLD("rare"));
				}
				else {
					results.Add(GetSummonMonsterNEW("rare"));
				}
			}
			RenderResults(results);
		}
		
		GUI.Label(new Rect(0, Screen.width *.45f, Screen.width, Screen.height *.55f), result);
	}
	#endregion unity
	
	private void RenderResults(List<ResultData> data) {
		result = string.Empty;
		// Event results go under key -1 and ordinary results under their tier index, so both can
		// be listed together.
		Dictionary<int, List<int>> allResults = new Dictionary<int, List<int>>();
		
		for(int i=0;i<data.Count;i++) {
			if(data[i].isEvent) {
				//odds for event is -1
				if(!allResults.ContainsKey(-1)) {
					allResults.Add(-1, new List<int>());
				}
				allResults[-1].Add(data[i].monsterId);
			}
			else {
				if(!allResults.ContainsKey(data[i].oddsIndex)) {
					allResults.Add(data[i].oddsIndex, new List<int>());
				}
				allResults[data[i].oddsIndex].Add(data[i].monsterId);
			}
		}
		
		result = "Results:\n";
		foreach(KeyValuePair<int, List<int>> outerValue in allResults) {
			// Odds are always read from the "rare" entry; key -1 reads the first event's
			// chances_for_event.
			float odds = outerValue.Key < 0 ? (float)summonData[summonIndex["rare"]].Obj["events"].Array[0].Obj["chances_for_event"].Number : 
												(float)summonData[summonIndex["rare"]].Obj["odds"].Array[outerValue.Key].Obj["chances"].Number;
			
			result += string.Format("\nOdds: {0}%"+(outerValue.Key < 0 ? "(Event)" : string.Empty) +"\n", odds * 100);
			
			Dictionary<int, int> counter = new Dictionary<int, int>();
			for(int i=0;i<outerValue.Value.Count;i++) {
				if(!counter.ContainsKey(outerValue.Value[i])) {
					counter.Add(outerValue.Value[i], 0);
				}
				counter[outerValue.Value[i]]++;
			}
			foreach(KeyValuePair<int, int> entry in counter) {
				// The percentage is a share within the group: three results in a tier, two of them
				// id 5, print "2 x name (id: 5)" with about 66.7%.
				result += string.Format("{0} x {1} (id: {2}) ({3}%)\n", entry.Value, GetMonsterName(entry.Key), entry.Key, ((float)entry.Value / (float)outerValue.Value.Count) * 100);
			}
		}
	}
	
	#region helper
	private IEnumerator RepeatDelay() {
		yield return new WaitForSeconds(.2f);
		_repeatControl = false;
	}
	#endregion helper
	
	private ResultData GetSummonMonsterOLD(string summonType) {
		if(IsSummonEvent(summonType)) {
			return GetSummonEventMonsterOLD(summonType);
		}
		// The roll is compared with each tier's chance alone, and after a miss that chance is
		// added to the roll; the last tier is the default. With chances 0.1, 0.3, 0.6 and a roll
		// of 0.5: 0.5 > 0.1 makes the roll 0.6, then 0.6 > 0.3 makes it 0.9, and the loop ends on
		// tier 2.
		int ODDS_NUM = summonData[summonIndex[summonType]].Obj["odds"].Array.Length;
		
		float randomValue = Random.Range(0f, 1f);
		int selectedOdd = ODDS_NUM-1;

		for(int i=0;i<ODDS_NUM-1;i++) {
			if(randomValue <= (float)summonData[summonIndex[summonType]].Obj["odds"].Array[i].Obj["chances"].Number) {
				selectedOdd = i;
				break;
			}
			else {
				randomValue += (float)summonData[summonIndex[summonType]].Obj["odds"].Array[i].Obj["chances"].Number;
			}
		}
		
		int monsterListIndex = 
			Random.Range(0,summonData[summonIndex[summonType]].Obj["odds"].Array[selectedOdd].Obj["list_monster_id"].Array.Length);
		
		return new ResultData() { 
			monsterId = (int)summonData[summonIndex[summonType]].Obj["odds"].Array[selectedOdd].Obj["list_monster_id"]
				.Array[monsterListIndex].Number, 
			oddsIndex = selectedOdd 
		};
	}
	
	private ResultData GetSummonMonsterNEW(string summonType) {
		if(IsSummonEvent(summonType)) {
			return GetSummonEventMonsterNEW(summonType);
		}
		int ODDS_NUM = summonData[summonIndex[summonType]].Obj["odds"].Array.Length;
		
		float randomValue = Random.Range(0f, 1f);
		// Cumulative pick: with chances 0.1, 0.3, 0.6 and a roll of 0.35, the sums are 0.1 and
		// then 0.4, so tier 1 is chosen; if the sums never reach the roll, the preset last tier is
		// kept.
		float sumOdds = 0;
		int selectedOdd = ODDS_NUM-1;
		
		for(int i=0;i<ODDS_NUM;i++) {
			sumOdds += (float)summonData[summonIndex[summonType]].Obj["odds"].Array[i].Obj["chances"].Number;
			if(randomValue <= sumOdds) {
				selectedOdd = i;
				break;
			}
		}
		
		int monsterListIndex = 
			Random.Range(0,summonData[summonIndex[summonType]].Obj["odds"].Array[selectedOdd].Obj["list_monster_id"].Array.Length);
		
		return new ResultData() { 
			monsterId = (int)summonData[summonIndex[summonType]].Obj["odds"].Array[selectedOdd].Obj["list_monster_id"]
				.Array[monsterListIndex].Number, 
			oddsIndex = selectedOdd
		};
	}
	
	private ResultData GetSummonEventMonsterNEW(string summonType) {
		
		JSONArray eventList = summonData[summonIndex[summonType]].Obj["events"].Array[0].Obj["list_monster_id"].Array;
		
		// Every event entry is equally likely; RenderResults groups events by isEvent, not by
		// oddsIndex.
		return new ResultData(){
			monsterId = (int)eventList[Random.Range(0, eventList.Length)].Number,
			oddsIndex = 0,
			isEvent = true
		};
	}
	
	private ResultData GetSummonEventMonsterOLD(string summonType) {
		
		JSONArray eventList = summonData[summonIndex[summonType]].Obj["events"].Array[0].Obj["list_monster_id"].Array;
		ResultData result = new ResultData();
		result.oddsIndex = 0;
		result.isEvent = true;
		
		// A single entry is returned directly. Otherwise the roll is tested against (i+1)/n, the
		// same amount is added to the roll after each miss, and the last entry is the fallback.
		if(eventList.Length == 1) {
			result.monsterId = (int)eventList[0].Number;
			return result;
		}
		
		float equalOdds = 1f / eventList.Length;
		float randomValue = Random.Range(0f, 1f);
		for(int i=0;i<eventList.Length;i++) {
			if(randomValue <= (i+1)*equalOdds) {
				result.monsterId = (int)eventList[i].Number;
				return result;
			}
			randomValue += (i+1)*equalOdds;
		}
		
		
		result.monsterId = (int)eventList[eventList.Length-1].Number;
		return result;
	}
	
	/// <summary>
	/// Only the first event entry counts. An empty events array means no event; otherwise one roll
	/// against chances_for_event decides, before any tier is rolled.
	/// </summary>
	private bool IsSummonEvent(string summonType) {
		JSONArray eventSummonArray = summonData[summonIndex[summonType]].Obj["events"].Array;
		if(eventSummonArray.Length == 0) {
			Debug.Log("EventSummonArray : 0");
			return false;
		}
		JSONObject summonOdds = eventSummonArray[0].Obj;
		if(Random.Range(0f,1f) <= (float)summonOdds["chances_for_event"].Number) {
			Debug.Log("EventSummon : Success");
			return true;
		}
			
		Debug.Log("EventSummon : Nope");
		return false;
	}
	
	public string GetMonsterName(int id) {
		// Id 0 is looked up as 1; an id missing from monsterIdListIndex throws
		// KeyNotFoundException.
		if(id == 0) {
			id = 1;
		}
		return monsterData[monsterIdListIndex[id]].Obj["name_en"].Str;
	}
	
	#region static data
	
	private class ResultData {
		public int monsterId = 1;
		public int oddsIndex;
		public bool isEvent;
	}
	
	private IEnumerator FetchStaticData() {
		WWW dload = new WWW("https://api.gameserver.example/v1/statics", null, headers);
		Debug.Log(dload.url);
		_isDownloading = true;
		// _isDownloading stays true during the wait, so OnGUI keeps the button disabled.
		yield return dload;
		_isDownloading = false;
		
		// On a transport error or a non-200 status, the message is logged and _dataFetched stays
		// false, so the download button comes back for another try.
		if(dload.error !=null && dload.error != string.Empty) {
			Debug.Log("Error downloading static data! Try again later.\n"+dload.error);
			dload.Dispose();
			yield break;
		}
		else if(CheckForErrorStatusCode(dload.text)) {
			Debug.Log("Error downloading static data! Try again later.\n"+dload.text);
			dload.Dispose();
			yield break;
		}
		else {
			InitData(dload.text);
			_dataFetched = true;
			dload.Dispose();
		}
	}
	
	private void InitData(string sData) {
		JSONObject outer = JSONObject.Parse(sData);
		summonData = outer["summon_data"].Array;
		monsterData = outer["monsters"].Array;
		
		// Clearing first lets a repeat load rebuild the maps; Dictionary.Add still throws if the
		// data repeats a type or an id.
		summonIndex.Clear();
		for(int i=0;i<summonData.Length;i++) {
			summonIndex.Add(summonData[i].Obj["type"].Str, i);
		}
		monsterIdListIndex.Clear();
		for(int i=0;i<monsterData.Length;i++) {
			monsterIdListIndex.Add((int)monsterData[i].Obj["id"].Number, i);
		}
	}
	
	private bool CheckForErrorStatusCode(string data) {
		JSONObject outer = JSONObject.Parse(data);
		// A body without a "status" key counts as success; only a status that is present and not
		// 200 is an error.
		if(outer.ContainsKey("status")) {
			int statusCode = (int)outer["status"].Number;
			Debug.Log(statusCode);
			if(statusCode == 200) {
				return false;
			}
			return true;
		}
		return false;
	}
	
	
	#endregion static data
}
