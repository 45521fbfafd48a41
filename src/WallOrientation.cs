// Set on each wall in the Inspector.
public enum WallOrientation
{
}
