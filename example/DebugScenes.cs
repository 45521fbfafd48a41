// The debug part of the scene table (DESIGN.md "Scenes"): a scene for each developer test script, named after it,
// that the start loads as its first scene (`dotnet run --project example -- GachaTest`), each with the objects the
// script looks up. The OnGUI panels' buttons are clicked with the start's `gui <label>` command.
using UnityEngine;
using static Scenes;

public static class DebugScenes
{
	// NetworkTest.baseUrl: the game server's URL that the start maps to the stand-in server.
	public const string NetworkTestUrl = "https://api.game.example/";

	public static void Register()
	{
		EngineHost.RegisterScene("NetworkTest", NetworkTestScene);
		EngineHost.RegisterScene("GachaTest", () => Root("GachaTest").AddComponent<GachaTest>());
		EngineHost.RegisterScene("LitJsonTest", () => Root("LitJsonTest").AddComponent<LitJsonTest>());
		EngineHost.RegisterScene("JsonFileReader", () => Root("JsonFileReader").AddComponent<JsonFileReader>());
		EngineHost.RegisterScene("TestScript", () => Root("TestScript").AddComponent<TestScript>());
		EngineHost.RegisterScene("NewBehaviourScript", NewBehaviourScriptScene);
		EngineHost.RegisterScene("ParticlePickupTest", ParticlePickupTestScene);
		EngineHost.RegisterScene("VattleSceneLoader", () => Root("VattleSceneLoader").AddComponent<VattleSceneLoader>());
	}

	// The player requests' time stamps come from DBManager.
	static void NetworkTestScene()
	{
		Root("DBManager").AddComponent<DBManager>();
		Root("NetworkTest").AddComponent<NetworkTest>().baseUrl = NetworkTestUrl;
	}

	// The clip it plays backwards is on its own Animation.
	static void NewBehaviourScriptScene()
	{
		GameObject root = Root("NewBehaviourScript");
		root.AddComponent<Animation>();
		root.AddComponent<NewBehaviourScript>();
	}

	// The main camera turns the mouse position into a world point for the reward particles.
	static void ParticlePickupTestScene()
	{
		GameObject camera = Root("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		Root("RewardParticleHelper").AddComponent<RewardParticleHelper>();
		Root("ParticlePickupTest").AddComponent<ParticlePickupTest>();
	}
}
