/// <summary>
/// Two fusion drop kinds: a base monster or a material.
/// </summary>
public enum FusionDropType
{
	Base,
	Material
}
