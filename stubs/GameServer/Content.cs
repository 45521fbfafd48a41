// Stand-in for the game's content server (https://bundles.example/bundle/android/v4.5/...): content-update.xml in the
// layout AssetBundleDownloader parses, and blank asset bundles in the engine stand-in's text format (one asset per
// line, "<name>\t<Type>[\t<ComponentTypeName>]"). The bundles follow the static tables: monster bundles (five ids
// each), the GUI atlases, the quests' backgrounds (two variants each) and the summon offers' promo textures.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static partial class Server
	{
		const string PromoBundleName = "___@4-promoTexture-bundle___";

		// GET /bundle/android/v4.5/content-update.xml and /bundle/android/v4.5/<name>.unity3d (queries are ignored).
		static string Content(string method, string[] s, out string contentType)
		{
			if (method != "GET" || s.Length != 4 || s[1] != "android" || s[2] != "v4.5")
				throw Fail(404, "Not found");
			List<Bundle> bundles = Bundles();
			if (s[3] == "content-update.xml")
			{
				contentType = "text/xml";
				return Manifest(bundles);
			}
			Bundle bundle = bundles.FirstOrDefault(b => b.Name + ".unity3d" == s[3]);
			if (bundle == null)
				throw Fail(404, "Unknown bundle " + s[3]);
			if (Mode == "bundle-error" && bundle == bundles[0])
				throw Fail(500, "Bundle unavailable");
			contentType = "application/octet-stream";
			return bundle.Text;
		}

		class Bundle
		{
			public string Kind;	// Monsters, GUI, Backgrounds, Promo
			public string Name;
			public string Text;
		}

		// Bundles with no asset are left out (the engine stand-in loads an empty bundle as null, "Corrupted file").
		static List<Bundle> Bundles()
		{
			List<Bundle> bundles = new List<Bundle>();
			foreach (IGrouping<int, int> group in MonsterIds().Distinct().OrderBy(id => id).GroupBy(id => (id - 1) / 5 + 1))
			{
				StringBuilder text = new StringBuilder();
				foreach (int id in group)
				{
					foreach (string tag in new[] { "icon", "ball", "dic", "gameplay" })
						text.Append(string.Format("{0:D3}-{1}\tTexture2D\n", id, tag));
				}
				bundles.Add(new Bundle { Kind = "Monsters", Name = string.Format("___@4-monsterTexture-bundle-{0:D2}___", group.Key), Text = text.ToString() });
			}

			StringBuilder gui = new StringBuilder();
			foreach (string atlas in new[] { "GUI1", "GUI2", "GUI3", "OPEN1", "OPEN2", "NPC", "TUT" })
				gui.Append(atlas + "\tGameObject\tUIAtlas\n");
			bundles.Add(new Bundle { Kind = "GUI", Name = "___@4-GUITexture-bundle___", Text = gui.ToString() });

			// Bundle NN holds variants 2(NN-1) and 2(NN-1)+1 (AssetManager.GenerateBGBundleName).
			IEnumerable<JsonNode> quests = Arr(statics["areas"]).Concat(Arr(statics["events"])).SelectMany(g => Arr(g["quests"]));
			var backgrounds = quests.Where(q => q["background_element"] != null)
				.Select(q => new { Element = ((string)q["background_element"]).ToLowerInvariant(), Number = Int(q["background_variant"]) / 2 + 1 })
				.Distinct().OrderBy(b => b.Element).ThenBy(b => b.Number);
			foreach (var bg in backgrounds)
			{
				StringBuilder text = new StringBuilder();
				for (int variant = 2 * (bg.Number - 1); variant < 2 * bg.Number; variant++)
				{
					foreach (string tag in new[] { "background", "wall-V", "wall-H" })
						text.Append(string.Format("{0:D3}-{1}\tTexture2D\n", variant, tag));
				}
				bundles.Add(new Bundle { Kind = "Backgrounds", Name = string.Format("___BGTexture-bundle-{0}-{1:D2}___", bg.Element, bg.Number), Text = text.ToString() });
			}

			List<string> promo = Arr(statics["summon_offers"]).Select(o => (string)o["texture_name"]).Where(t => !string.IsNullOrEmpty(t)).Distinct().ToList();
			if (promo.Count > 0)
				bundles.Add(new Bundle { Kind = "Promo", Name = PromoBundleName, Text = string.Concat(promo.Select(t => t + "\tTexture2D\n")) });
			return bundles;
		}

		static IEnumerable<int> MonsterIds()
		{
			return Arr(statics["monsters"]).Select(m => Int(m["id"]));
		}

		// No XML declaration and no comments: the client takes FirstChild as the root and reads the attributes of
		// every child of a Quality node.
		static string Manifest(List<Bundle> bundles)
		{
			StringBuilder xml = new StringBuilder();
			xml.Append("<AssetBundles>\n<Textures>\n");
			xml.Append("<Monsters>\n<Info monstersCount=\"" + MonsterIds().Distinct().Count() + "\"/>\n");
			xml.Append("<Quality level=\"@4\">\n" + Entries(bundles, "Monsters") + "</Quality>\n</Monsters>\n");
			xml.Append("<GUI>\n<Quality level=\"@4\">\n" + Entries(bundles, "GUI") + "</Quality>\n</GUI>\n");
			xml.Append("<Backgrounds>\n" + Entries(bundles, "Backgrounds") + "</Backgrounds>\n");
			xml.Append("<Promo>\n<Quality level=\"@4\">\n" + Entries(bundles, "Promo") + "</Quality>\n</Promo>\n");
			xml.Append("</Textures>\n</AssetBundles>\n");
			return xml.ToString();
		}

		static string Entries(List<Bundle> bundles, string kind)
		{
			return string.Concat(bundles.Where(b => b.Kind == kind).Select(b =>
				string.Format("<Bundle version=\"1\" crc=\"{0}\">{1}</Bundle>\n", Crc(b.Text), System.Security.SecurityElement.Escape(b.Name))));
		}

		// Any uint does (the engine stand-in doesn't check it); a hash of the content (FNV-1a) changes with it.
		static uint Crc(string text)
		{
			uint hash = 2166136261;
			foreach (byte b in Encoding.UTF8.GetBytes(text))
				hash = (hash ^ b) * 16777619;
			return hash;
		}
	}
}
