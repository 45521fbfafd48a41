/// <summary>
/// Attack takes no arguments and returns nothing.
/// </summary>
public interface IAttack
{
	void Attack();
}
