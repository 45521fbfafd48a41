// Set on each bullet in the Inspector.
public enum NegativeStatus
{
}
