using UnityEngine;
using Boomlagoon.JSON;

/// <summary>
/// The pawn stays where it is and fires a laser along the shot direction instead (PlayerPawn
/// skips the launch while the laser shot is on).
/// </summary>
public class LaserShotActiveSkill : BaseActiveSkill 
{
	protected int attackId;
	protected float damageMultiplier;

	public override void SetProperties (PlayerPawn owner, int skillId)
	{
		base.SetProperties (owner, skillId);

		JSONObject data = DBManager.Instance.GetActiveSkill (skillId);

		attackId = (int)data ["finish_attack_id"].Number;
		damageMultiplier = (float)data ["attack_damage_multiplier"].Number;
	}

	public override void ActivateSkill ()
	{
		owner.LaserShotState (true);
	}

	public override void DeactivateSkill ()
	{
		owner.LaserShotState (false);
	}

	public virtual void CreateLaser (Vector3 dir)
	{
		FireLaser (Mathf.Atan2 (dir.y, dir.x) * Mathf.Rad2Deg);
		LaserFired ();
	}

	/// <summary>
	/// The laser takes the pool named by the attack's bullet_name; at angle 0 it points along +X.
	/// Damage is the owner's attack times the skill multiplier.
	/// </summary>
	protected void FireLaser (float angle)
	{
		JSONObject attackData = DBManager.Instance.GetAttackData (attackId);
		float lifetime = (float)attackData ["bullet_lifetime"].Number;

		GameObject laser = ItemPoolManager.Instance.GetLaserAsActiveSkill (attackData ["bullet_name"].Str);
		laser.transform.position = owner.transform.position;
		laser.transform.rotation = Quaternion.Euler (0f, 0f, angle);
		laser.layer = owner.gameObject.layer;

		laser.GetComponent<LaserBullet> ().SetProperties (owner.pawnElement, lifetime, Mathf.RoundToInt (owner.GetAttackDamage () * damageMultiplier));
		laser.SetActive (true);
	}

	/// <summary>
	/// The turn waits for the lasers' lifetime.
	/// </summary>
	protected void LaserFired ()
	{
		SoundManager.Instance.Play (SFX.ReactiveSkillLaser);
		TurnManager.Instance.AddToAdditionalTimer ((float)DBManager.Instance.GetAttackData (attackId) ["bullet_lifetime"].Number);
	}
}
