/*
 * At Start, parses a literal JSON object with LitJson, logs two fields and whether an absent key
 * exists, then serializes the parsed data back to JSON and logs it.
 */
using UnityEngine;
using System.Collections;
using LitJson;


public class LitJsonTest : MonoBehaviour  {

	void Start()
	{
		Test();
	}

	void Test()
	{
		string jsonString = @"
            {
                ""name""     : ""Thomas More"",
                ""age""      : 57,
                ""birthday"" : ""02/07/1478 00:00:00""
            }";

		JsonData jsonData = JsonMapper.ToObject(jsonString);
		Debug.Log("Name :" + jsonData["name"]);
		Debug.Log("Nuuuu available:" + ((IDictionary)jsonData).Contains("nuuu"));
		Debug.Log("Age :" + jsonData["age"]);
		
		
		string personAsJson = JsonMapper.ToJson(jsonData);
		Debug.Log("You are jsoned!\n" + personAsJson); 
	}
}
