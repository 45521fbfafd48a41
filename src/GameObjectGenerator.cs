using UnityEngine;
using System.Collections.Generic;

public class GameObjectGenerator : MonoBehaviour {
	public GameObject objectToGenerate;
	public string 	  objName;
	public int 	 	  totalNumber;

	public GameObjectGenerator () {}

	/// <summary>
	/// Generates an object and attaches it to itself.
	/// </summary>
	public void Generate ()
	{
		// objName always comes from the prefab here, replacing any earlier value.
		objName = objectToGenerate.name;

		for(int i = 0; i < totalNumber; i++) {
			GameObject go = Instantiate(objectToGenerate) as GameObject;
			// Names are the prefab name plus a two-digit index (00, 01 … 10). Calling again adds
			// more children under the same names.
			go.name = objName + i.ToString("D2");
			go.transform.parent = transform;

			// Setting parent keeps world scale, so localScale is reset after parenting.
			go.transform.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// Generates an object and attaches it to itself.
	/// </summary>
	public List<T> GenerateAndRetrieveListAsComponent<T>() where T: MonoBehaviour
	{
		List<T> objectList = new List<T>();
		objName = objectToGenerate.name;

		for(int i = 0; i < totalNumber; i++) {
			GameObject go = (GameObject) Instantiate(objectToGenerate);
			go.name = objName + i.ToString("D2");
			go.transform.parent = transform;
			go.transform.localScale = Vector3.one;

			// GetComponent yields null when the prefab lacks T. The list always has totalNumber
			// entries, and some may be null.
			objectList.Add(go.GetComponent<T>());
		}
		return objectList;
	}


	/// <summary>
	/// Generates an object and attaches it to itself with specified localscale.
	/// </summary>
	public List<T> GenerateAndRetrieveListAsComponent<T>(Vector3 scale) where T: MonoBehaviour
	{
		List<T> objectList = new List<T>();
		objName = objectToGenerate.name;

		for(int i = 0; i < totalNumber; i++) {
			GameObject go = (GameObject) Instantiate(objectToGenerate);
			go.name = objName + i.ToString("D2");
			go.transform.parent = transform;
			go.transform.localScale = scale;
			
			objectList.Add(go.GetComponent<T>());
		}
		return objectList;
	}
}
