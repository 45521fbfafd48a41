/// <summary>
/// AttackInfoManager parses an attack's bullet_type text into one of these.
/// </summary>
public enum BulletTypes
{
	Projectile,
	Laser,
	Explosive,
	LockOn,
	Strike
}
