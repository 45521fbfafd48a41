/*
 * At Start, loads five JSON text assets from Resources/Mockup, parses each with LitJson into a
 * list kept in the same order, and logs the JSON types found along nested paths.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class JsonFileReader : MonoBehaviour 
{
	private List<string> resourceData = new List<string>{ "monsterData","activeSkillData", "passiveSkillData","attackData", "stageMonsterData"};
	private List<JsonData> parsedFiles = new List<JsonData>();
	
	private void Start()
	{
		for(int i = 0; i < resourceData.Count; i++)
		{
			TextAsset file = Resources.Load("Mockup/" + resourceData[i]) as TextAsset;
			parsedFiles.Add(JsonMapper.ToObject(file.text));

			// Index 4 is stageMonsterData, whose nested battle list is walked here instead of
			// reading a name field.
			if(i != 4)
			{
				Debug.Log("id: " +parsedFiles[i][1]["name_" + Constants.Language].GetJsonType());
			}
			else
			{
				Debug.Log(parsedFiles[i][0].GetJsonType());
				Debug.Log(parsedFiles[i][0][0].GetJsonType());
				Debug.Log(parsedFiles[i][0][0]["battle"].GetJsonType());
				Debug.Log(parsedFiles[i][0][0]["battle"][0].GetJsonType());
				Debug.Log(parsedFiles[i][0][0]["battle"][0][0]["monster_hp"]);
			}
		}
	}
	
}
