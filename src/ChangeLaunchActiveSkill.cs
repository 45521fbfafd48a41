/*
 * Activating and deactivating each toggle the owner's shot type, so the second call flips it back.
 */
using UnityEngine;

public class ChangeLaunchActiveSkill : BaseActiveSkill 
{
	public override void ActivateSkill ()
	{
		owner.ToggleShotType();
	}
	
	public override void DeactivateSkill ()
	{
		owner.ToggleShotType();
	}
}
