// The developer test scripts' scenes, started as the start starts them (its first-scene argument); the OnGUI
// panels' buttons clicked as the start's gui command clicks them.
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class DebugTests
{
	// The static data fetched from the server, then the rare draws counted by odds tier.
	[Fact]
	public void GachaTestDrawsFromTheServersOdds()
	{
		TestHost.Begin(firstScene: "GachaTest");
		// A click on a button not drawn yet is dropped, not kept for when it shows.
		EngineHost.ClickGUI("Summon rare x1");
		EngineHost.ClickGUI("Download data");
		TestHost.RunFor(1f);
		Assert.False(TestHost.Logged("[GUI] Results:"));
		EngineHost.ClickGUI("+");
		TestHost.RunFor(0.3f);
		EngineHost.ClickGUI("Summon rare x2");
		EngineHost.Step();

		string result = TestHost.Log.FindLast(line => line.StartsWith("[GUI] Results:"));
		int draws = 0;
		foreach (Match m in Regex.Matches(result, @"^(\d+) x \S.* \(id: \d+\)", RegexOptions.Multiline))
			draws += int.Parse(m.Groups[1].Value);
		Assert.Equal(2, draws);
	}

	// JsonFx's JsonWriter builds the body; the mapped URL reaches the server, whose answer is logged.
	[Fact]
	public void NetworkTestCreatesAPlayerOnTheServer()
	{
		TestHost.Begin(firstScene: "NetworkTest");
		EngineHost.ClickGUI("POST Create Player");
		Assert.True(TestHost.RunUntil(() => TestHost.Log.Exists(line => line.StartsWith("{\"id\":") && line.Contains("\"magic_stones\":101111,")), 5f));
	}

	[Fact]
	public void DebugScriptsRunAsTheirCodeSays()
	{
		// The Mockup files' probe values.
		TestHost.Begin(firstScene: "JsonFileReader");
		EngineHost.Step();
		Assert.Equal(4, TestHost.Log.FindAll(line => line == "id: String").Count);
		Assert.Contains("300", TestHost.Log);

		// A reward particle where the player touches, through the main camera.
		TestHost.Begin(firstScene: "ParticlePickupTest");
		TestHost.Tap();
		Assert.Contains("Position (0.0, 0.0, 0.0)", TestHost.Log);

		TestHost.Begin(firstScene: "LitJsonTest");
		EngineHost.Step();
		Assert.True(TestHost.Log.Exists(line => line.StartsWith("Age :")));

		// The loader's switch only: the battle needs a player and a quest picked on the map (BattleTests).
		TestHost.Begin(firstScene: "VattleSceneLoader");
		EngineHost.RegisterScene("Battle", () => new GameObject("Battle"));
		Assert.True(TestHost.RunUntilScene("Battle", 6f));
	}
}
