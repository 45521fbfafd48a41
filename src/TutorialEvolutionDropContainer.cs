/*
 * Overrides the base container's click and press handling with empty bodies.
 */
using UnityEngine;

public class TutorialEvolutionDropContainer : EvolutionDropContainer
{
    public override void OnClick()
    {
        //Doing nothing
    }
	
	public override void OnPress (bool isDown)
	{
		//do nothing
	}
}
