/*
 * Keeps one persistent instance that wraps the ECPNManager on the same object. It requests the
 * device token at start, but only after the first run and once the core tutorial is complete.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(ECPNManager))]
public class PushNotificationManager : MonoBehaviour
{
	
	private	ECPNManager ECPN;

    public static PushNotificationManager Instance { get; private set; }

    void Awake()
    {
        if (Instance)
        {
            Destroy(this.gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(this.gameObject);
        ECPN = GetComponent<ECPNManager>();
    }

	void Start()
	{
		if(!LocalSaveManager.Instance.IsFirstTimeRun
			&& LocalSaveManager.Instance.tutorialCompleted.Contains((int)TutorialType.CoreTutorial))
		{
       		ECPN.RequestDeviceToken();
		}
	}

	public string GetDeviceToken()
	{
		return ECPN.GetDevToken();
	}
}
