using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Extra damage a player monster deals to the races and elements listed here (BasePawn.ApplyDamage).
/// </summary>
public class DmgMultiplier : MonoBehaviour
{
	[System.Serializable]
	public class RaceClass
	{
		public Races race;
		public float multiplier = 1f;
	}

	[System.Serializable]
	public class ElementClass
	{
		public Elements element;
		public float multiplier = 1f;
	}

	public List<RaceClass> strongRaceList = new List<RaceClass>();
	public List<ElementClass> strongElemList = new List<ElementClass>();
}
