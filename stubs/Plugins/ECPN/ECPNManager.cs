// Stand-in for the ECPN push plug-in's ECPNManager: no push service here, so there is never a device token.
using UnityEngine;

public class ECPNManager : MonoBehaviour
{
	public void RequestDeviceToken() { Debug.Log("[ECPN] no push service: no device token"); }

	public string GetDevToken() { return null; }
}
