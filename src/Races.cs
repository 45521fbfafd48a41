// The English race names of the monster data (race_en), parsed by DBManager.ParseRaceFromString.
public enum Races
{
	Beast,
	Dragon,
	Fairy,
	Golem,
	Demon
}
