// Each name is the clip key in SoundArchive.
public enum BGM
{
	Main,
	OpeningCinematics,
	BattleBoss,
	Victory
}
