/*
 * Event-area button that opens the event area at once when DBManager says no refresh is needed.
 * Otherwise it first fetches player data from the network and opens the area only after that fetch
 * succeeds.
 */
using UnityEngine;

public class EventButton : AreaButton {

	/// <summary>
	/// Inform Map Manager, via EventDelegate, that the Event Area is clicked.
	/// </summary>
	private void SuccessPlayerUpdate(string data)
	{
		DBManager.Instance.UpdatePlayerData(data);
		MapManager.Instance.EventAreaClicked ();
		
		// Clearing the flag after the update means later clicks skip the network fetch and open
		// the area directly.
		DBManager.Instance.UpdateNeedToRefreshTimeStampStatus(false);
	}
	
	private void FailedPlayerUpdate(string error)
	{
		LoadingTransitionHandler.Instance.ShowOkErrorWindow();
	}

	public void EventAreaClicked () 
	{
		if (!DBManager.Instance.NeedToRefreshTimeStampStatus())
		{
			MapManager.Instance.EventAreaClicked ();
		}
		else
		{
			StartCoroutine(NetworkManager.Instance.GetPlayerData(DBManager.Instance.GetPlayerId(), SuccessPlayerUpdate, FailedPlayerUpdate));
		}
		
	}
}
