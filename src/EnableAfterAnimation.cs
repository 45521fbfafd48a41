/*
 * Activates every object in toEnable, in array order, when EnableObj runs; Start and Update are
 * empty.
 */
using UnityEngine;

public class EnableAfterAnimation : MonoBehaviour 
{
    public GameObject[] toEnable;

	void Start () 
	{
	
	}
	
	void Update () 
	{	
	}

    void EnableObj()
    {
        foreach (GameObject go in toEnable)
            go.SetActive(true);
    }
}
