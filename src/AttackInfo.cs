/*
 * Serializable bundle of attack settings: the active-skill countdown, bullet type and shot
 * pattern, per-bullet damage, speed and lifetime, and shot counts, delays and angles.
 * ResetCountdownToActive is the only method.
 */
using UnityEngine;

[System.Serializable]
public class AttackInfo {
	//ACTIVE SKILL
	public int countdownToActive;
	
	//SHOT INFO
	public int turnToActive = 1;

	public BulletTypes bulletType;
	public ShotPattern shotPattern;
	public float rotationSpeed;
	//BULLET INFO
	public int damagePerBullet = 10;
	public float bulletVelocity = 10f;
	public float bulletLifetime = 2f;
	public string bulletName = string.Empty;
	//Shotpattern info
	//#1
	public int totalShot = 5;
	public int totalBulletPerShot = 1;
	public float delayBetweenShots = 0.5f;
	//#2
	public bool isShotDirectionRandom = true;
	public float shotDirectionAngle = 45f;
	public float angleBetweenBullets = 10f;

	
	public void ResetCountdownToActive() { //Reset active skill timer
		// The countdown restarts from turnToActive, so with the default of 1 the active skill is
		// one step from ready again.
		countdownToActive = turnToActive ;
	}
}
