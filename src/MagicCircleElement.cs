// Names complete the clip names "anim_magicCirclePick" + element.
public enum MagicCircleElement
{
	Fire,
	Water,
	Plant
}
