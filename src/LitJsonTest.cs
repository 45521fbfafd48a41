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
		// The key is "name_" plus the language, so the plain "name" field in the sample is not
		// what this reads.
		Debug.Log("Name :" + jsonData["name_" + Constants.Language]);
		// Casting to IDictionary gives a key test that does not throw on an absent key.
		Debug.Log("Nuuuu available:" + ((IDictionary)jsonData).Contains("nuuu"));
		Debug.Log("Age :" + jsonData["age"]);
		
		
		string personAsJson = JsonMapper.ToJson(jsonData);
		Debug.Log("You are jsoned!\n" + personAsJson); 
	}
}
