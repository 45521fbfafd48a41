using UnityEngine;
using System;
using Boomlagoon.JSON;

/// <summary>
/// Fills an AttackInfo from the attacks table. Damage and countdown are not in that table; the
/// quest data or the monster data set them afterwards.
/// </summary>
public class AttackInfoManager : MonoBehaviour {

	public static AttackInfoManager Instance;

	void Awake() {
		Instance = this;
	}

	public void AssignAttackInfoData(int attackId, AttackInfo info) {
		JSONObject data = DBManager.Instance.GetAttackData(attackId);

		info.bulletType = (BulletTypes)Enum.Parse(typeof(BulletTypes), data["bullet_type"].Str);
		info.shotPattern = (ShotPattern)Enum.Parse(typeof(ShotPattern), data["shot_pattern"].Str);
		info.bulletName = data["bullet_name"].Str;

		info.totalShot = (int)data["total_shot"].Number;
		info.totalBulletPerShot = (int)data["total_bullet_per_shot"].Number;
		info.delayBetweenShots = (float)data["delay_between_shots"].Number;

		info.bulletVelocity = (float)data["bullet_velocity"].Number;
		info.bulletLifetime = (float)data["bullet_lifetime"].Number;

		info.isShotDirectionRandom = data["is_shot_direction_random"].Boolean;
		info.shotDirectionAngle = (float)data["shot_direction_angle"].Number;
		info.angleBetweenBullets = (float)data["angle_between_bullets"].Number;
		info.rotationSpeed = (float)data["rotation_speed"].Number;
	}
}
