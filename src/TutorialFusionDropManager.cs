/*
 * Fusion drop handling for the tutorial that accepts only the two monsters the tutorial expects.
 * While the base is empty, the expected base monster goes into baseContainer even when dropped on
 * a material slot. A material is accepted only after the base is filled, and drops on a filled
 * base slot are ignored.
 */
using UnityEngine;

public class TutorialFusionDropManager : FusionDropManager 
{
	private TutorialFusionManager tutorialFusionManager;
	
	private void Start() 
	{
		tutorialFusionManager = (TutorialFusionManager)FusionManager.Instance;
	}

	public override void OnDrop(FusionDropContainer container, GameObject go) 
	{
		// This is read before any slot changes, so the drop is judged against the state it found.
		bool baseFilled = tutorialFusionManager.IsBaseFilled();
		int boxId = go.GetComponent<MonsterDataForContainer>().boxId;

		if(!tutorialFusionManager.CanUseMonsterForFusion(boxId))
		{
			container.boxId = Constants.defaultId;
			// Other rejected drops below return without resetting the container's boxId.
			return;
		}
		
		boxId = DBManager.Instance.GetUpdatedBoxId(boxId);
		
		if(container.type == FusionDropType.Material)
		{
			Debug.Log("material!");
			if(!baseFilled)
			{
				if(tutorialFusionManager.tutorialBaseBoxId == boxId)
				{
					UpdateBox(go, baseContainer);
					tutorialFusionManager.TutorialBaseAdded();
				}
				else
				{
					return;
				}
			}
			else
			{
				if(tutorialFusionManager.tutorialMaterialBoxId == boxId)
				{
					UpdateBox(go, container);
					tutorialFusionManager.TutorialMaterialAdded();
				}
				else
				{
					return;	
				}
			}
		}
		else if(container.type == FusionDropType.Base)
		{
			Debug.Log("base!");
			if(!baseFilled)
			{
				if(tutorialFusionManager.tutorialBaseBoxId == boxId)
				{
					UpdateBox(go, baseContainer);
					tutorialFusionManager.TutorialBaseAdded();
				}
				else
				{
					return;
				}
			}
		}
	}
}
