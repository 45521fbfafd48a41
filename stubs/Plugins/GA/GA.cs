// Stand-in for the GameAnalytics SDK (GA.API.Design.NewEvent, GA.API.Business.NewEvent): events are recorded in a
// list and logged, never sent.
using System.Collections.Generic;
using UnityEngine;

public static class GA
{
	public static readonly List<string> recordedEvents = new List<string>();

	static void Record(string entry)
	{
		recordedEvents.Add(entry);
		Debug.Log("[GA] " + entry);
	}

	public static class API
	{
		public static class Design
		{
			public static void NewEvent(string eventName) { Record("Design " + eventName); }
		}

		public static class Business
		{
			public static void NewEvent(string eventName, string currency, int amount)
			{
				Record("Business " + eventName + " " + currency + " " + amount);
			}
		}
	}
}
