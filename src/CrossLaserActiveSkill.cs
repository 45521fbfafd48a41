using UnityEngine;

/// <summary>
/// Like the laser shot, but four lasers leave at right angles, the first along the shot
/// direction.
/// </summary>
public class CrossLaserActiveSkill : LaserShotActiveSkill 
{
	public override void CreateLaser (Vector3 dir)
	{
		float angle = Mathf.Atan2 (dir.y, dir.x) * Mathf.Rad2Deg;

		for (int i = 0; i < 4; i++)
		{
			FireLaser (angle + i * 90f);
		}

		LaserFired ();
	}
}
