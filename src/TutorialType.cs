public enum TutorialType
{
	// Stored as its number in LocalSaveManager.tutorialCompleted; MapManager checks the same step as 1.
	CoreTutorial = 1
}
