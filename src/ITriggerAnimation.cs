/// <summary>
/// TriggerAnimation receives the animation trigger to fire, by name.
/// </summary>
public interface ITriggerAnimation
{
	void TriggerAnimation(string triggerName);
}
