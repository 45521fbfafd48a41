using UnityEngine;

public class TutorialFusionDropManager : FusionDropManager 
{
	private TutorialFusionManager tfm;
	
	private void Start() 
	{
		tfm = (TutorialFusionManager)FusionManager.Instance;
	}

	/// <summary>
	/// Only the scripted base and material ids are accepted; anything else is dropped without
	/// change.
	/// </summary>
	public override void OnDrop(FusionDropContainer container, GameObject go) 
	{
		bool baseFilled = tfm.IsBaseFilled();
		int boxId = go.GetComponent<MonsterDataForContainer>().boxId;

		if(!tfm.CanUseMonsterForFusion(boxId))
		{
			container.boxId = Constants.defaultId;
			return;
		}
		
		// Ids are normalised before comparing with the tutorial's expected ids.
		boxId = DBManager.Instance.GetUpdatedBoxId(boxId);
		
		// Until the base is filled, even a drop on a material slot goes into the base container.
		if(container.type == FusionDropType.Material)
		{
			Debug.Log("material!");
			if(!baseFilled)
			{
				if(tfm.tutorialBaseBoxId == boxId)
				{
					UpdateBox(go, baseContainer);
					tfm.TutorialBaseAdded();
				}
				else
				{
					return;
				}
			}
			else
			{
				if(tfm.tutorialMaterialBoxId == boxId)
				{
					UpdateBox(go, container);
					tfm.TutorialMaterialAdded();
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
				if(tfm.tutorialBaseBoxId == boxId)
				{
					UpdateBox(go, baseContainer);
					tfm.TutorialBaseAdded();
				}
				else
				{
					return;
				}
			}
		}
	}
}
