/*
 * Base for active skills tied to a PlayerPawn owner, which SetProperties stores.
 */
using UnityEngine;

public class BaseActiveSkill : MonoBehaviour
{
	public PlayerPawn owner;
	
	public virtual void SetProperties(PlayerPawn owner, int skillId)
	{
		this.owner = owner;
	}
	
	public virtual void ActivateSkill()
	{
		Debug.Log("Base skill activated");
	}
	
	public virtual void DeactivateSkill()
	{
	}

	/// <summary>
	/// By default, using a skill ends it through the virtual DeactivateSkill.
	/// </summary>
	public virtual void UsedSkill()
	{
		DeactivateSkill ();
	}
}
