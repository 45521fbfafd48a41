using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// GetBGTextureBundle fills all three fields from one background bundle. A field is null when its
/// texture is missing or is not a Texture2D.
/// </summary>
public class BGTextureBundle
{
	public Texture2D background;
	
	public Texture2D wall_hor;
	
	public Texture2D wall_vert;
	
	public void Clear()
	{
		this.background = null;
		
		this.wall_hor = null;
		
		this.wall_vert = null;
	}
}

/// <summary>
/// GetGUITextureBundle fills this holder with one atlas per prefab in the GUI bundle.
/// </summary>
public class GUITextureBundle
{
	public UIAtlas Gui1;
	
	public UIAtlas Gui2;
	
	public UIAtlas Gui3;
	
	public UIAtlas Opening1;
	
	public UIAtlas Opening2;
	
	public UIAtlas NPC;
	
	public UIAtlas Tutorial;
	
	public void Clear()
	{
		this.Gui1 		= null;
		
		this.Gui2 		= null;
		
		this.Gui3 		= null;
		
		this.Opening1	= null;
		
		this.Opening2	= null;
		
		this.NPC		= null;
		
		this.Tutorial	= null;
	}
}

public class MonsterTextureBundle
{
	public Texture2D dictionary;
	
	public Texture2D ball;
	
	public Texture2D icon;
	
	public Texture2D gameplay;
	
	public void Clear()
	{
		dictionary 	= null;
		
		ball		= null;
		
		icon 		= null;
		
		gameplay 	= null;
	}

	/// <summary>
	/// Maps each MonsterImageType to its field. A type outside the four handled here is ignored by
	/// Assign and gives null from Get.
	/// </summary>
	public void Assign(Texture2D texture, MonsterImageType imageType)
	{
		switch(imageType)
		{
			case MonsterImageType.Ball: ball = texture; break;
			
			case MonsterImageType.Dictionary: dictionary = texture; break;
			
			case MonsterImageType.Gameplay: gameplay = texture; break;
				
			case MonsterImageType.Icon: icon = texture; break;
		}
	}
	
	public Texture2D Get(MonsterImageType imageType)
	{
		Texture2D texture = null;
		
		switch (imageType)
		{
			case MonsterImageType.Ball: texture = ball; break;
			
			case MonsterImageType.Dictionary: texture = dictionary; break;
				
			case MonsterImageType.Gameplay: texture = gameplay; break;
				
			case MonsterImageType.Icon: texture = icon; break;
		}
		
		return texture;
	}
}

/// <summary>
/// Per-monster texture sets for the current battle. Add creates a set on first use and merges later
/// types into it, replacing an earlier texture of the same type.
/// </summary>
class BattleAssetDictionary
{
	Dictionary<int, MonsterTextureBundle> __bundleTable = new Dictionary<int, MonsterTextureBundle>();
	
	public void Add(int monsterId, Texture2D texture, MonsterImageType imageType)
	{
		if (!__bundleTable.ContainsKey(monsterId))
		{
			__bundleTable.Add(monsterId, new MonsterTextureBundle());
		}
		
		__bundleTable[monsterId].Assign(texture, imageType);
	}
	
	public void Clear ()
	{
		__bundleTable.Clear();
	}
	
	/// <summary>
	/// An unknown monster id gives null instead of throwing.
	/// </summary>
	public Texture2D Get (int monsterId, MonsterImageType imageType)
	{
		if (__bundleTable.ContainsKey(monsterId))
		{
			return __bundleTable[monsterId].Get(imageType);
		}
		
		return null;
	}
}

/// <summary>
/// Icon cache in which the first texture stored for an id wins; later Add calls for that id are
/// ignored, so changing an icon needs Clear first.
/// </summary>
class CharacterIconDictionary
{
	Dictionary<int, Texture2D> __textureTable = new Dictionary<int, Texture2D>();
	
	public void Add(int monsterId, Texture2D texture)
	{
		if (__textureTable.ContainsKey(monsterId))
		{
			return;
		}
		
		__textureTable.Add(monsterId, texture);
	}
	
	public bool Exists(int monsterId)
	{
		return __textureTable.ContainsKey(monsterId);
	}
	
	public Texture2D Get(int monsterId)
	{
		if (Exists(monsterId))
		{
			return __textureTable[monsterId];
		}
		
		return null;
	}

	public void Clear()
	{
		__textureTable.Clear();
	}
}

/// <summary>
/// Pairs an open AssetBundle with the name it was loaded under, which GetMonsterTextureBundle
/// compares to decide whether to reuse it.
/// </summary>
class AssetBundleRef
{
	private AssetBundle _bundle;
	
	private string 		_name = string.Empty;
	
	public AssetBundleRef(AssetBundle bundle, string name)
	{
		_bundle = bundle;
		
		_name 	= name;
	}
	
	public string name
	{
		get
		{
			return _name;
		}
	}
	
	public AssetBundle bundle
	{
		get
		{
			return _bundle;
		}
	}

	/// <summary>
	/// Unload(false) keeps textures already loaded from the bundle. Clearing the name stops a later
	/// request from matching the released bundle.
	/// </summary>
	public void Unload()
	{
		_bundle.Unload(false);
		
		_name = string.Empty;
	}
}

public class AssetBundleManager : MonoBehaviour 
{
	private static AssetBundleManager _instance;
	
	/// <summary>
	/// Only monster bundles are kept here. Background and GUI loads unload it first, so mixing
	/// those calls makes monster bundles reload.
	/// </summary>
	private AssetBundleRef _activeBundle;
	
	CharacterIconDictionary _iconsTable = new CharacterIconDictionary();
	
	BattleAssetDictionary _battleTable = new BattleAssetDictionary();
	
	public static AssetBundleManager Instance 
	{
		get
		{
			if(_instance == null)	
			{
				GameObject container = new GameObject("__AssetBundleManager");
				
				container.hideFlags = HideFlags.HideInHierarchy;
				
				DontDestroyOnLoad(container);
				
				_instance = container.AddComponent<AssetBundleManager>();
			}
			
			return _instance;
		}
	}

	#region BG & GUI Public Methods
	
	public IEnumerator GetBGTextureBundle(string element, int variant, BGTextureBundle bgTextureBundle)
	{
		var bundleName = GenerateBGBundleName(element, variant);
		
		// Releases any open monster bundle before opening the background bundle.
		if (_activeBundle != null && _activeBundle.bundle != null) _activeBundle.Unload();
		
		// The version comes from AssetBundleVersionController, so a bundle cached at that version
		// is read from the cache instead of downloaded.
		using(WWW www = WWW.LoadFromCacheOrDownload(Uri.EscapeUriString("https://bundles.example/bundle/android/v4.5/" + bundleName) + "?dl=1", 
			                                        AssetBundleVersionController.Instance.GetVersionForBundle(bundleName)))
		{
			yield return www;
			
			// On error the holder is left as it was and the failure is only logged; the caller
			// gets no exception.
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.Log("[AssetBundleManager]" + "\n" + www.error);
				
				yield break;
			}
			
			AssetBundle bundle = www.assetBundle;
			
			bgTextureBundle.background 	= bundle.Load(GenerateBGTextureName(variant)) as Texture2D;
			bgTextureBundle.wall_vert	= bundle.Load(GenerateWallTextureName(variant, true)) as Texture2D;
			bgTextureBundle.wall_hor	= bundle.Load(GenerateWallTextureName(variant, false)) as Texture2D;
			
			// Unload(false) frees the bundle but keeps the three textures just loaded.
			bundle.Unload(false);
		}
	}

	public IEnumerator GetGUITextureBundle(GUITextureBundle guiTextureBundle)
	{
		var bundleName = GenerateGUIBundleName();
		
		if (_activeBundle != null && _activeBundle.bundle != null) _activeBundle.Unload();
		
		using(WWW www = WWW.LoadFromCacheOrDownload(Uri.EscapeUriString("https://bundles.example/bundle/android/v4.5/" + bundleName) + "?dl=1", 
			                                        AssetBundleVersionController.Instance.GetVersionForBundle(bundleName)))
		{
			yield return www;
			
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.Log("[AssetBundleManager]" + "\n" + www.error);
				
				yield break;
			}
			
			AssetBundle bundle = www.assetBundle;
			
			// Each atlas is a prefab whose UIAtlas component is taken. A missing prefab makes the
			// cast null, and the GetComponent call then throws.
			guiTextureBundle.Gui1		= (bundle.Load("GUI1") as GameObject).GetComponent<UIAtlas>();
			guiTextureBundle.Gui2		= (bundle.Load("GUI2") as GameObject).GetComponent<UIAtlas>();
			guiTextureBundle.Gui3		= (bundle.Load("GUI3") as GameObject).GetComponent<UIAtlas>();
			guiTextureBundle.Opening1	= (bundle.Load("OPEN1") as GameObject).GetComponent<UIAtlas>();
			guiTextureBundle.Opening2	= (bundle.Load("OPEN2") as GameObject).GetComponent<UIAtlas>();
			guiTextureBundle.NPC		= (bundle.Load("NPC") as GameObject).GetComponent<UIAtlas>();
			guiTextureBundle.Tutorial	= (bundle.Load("TUT") as GameObject).GetComponent<UIAtlas>();
			
			bundle.Unload(false);
		}
	}
	
	#endregion
	
	#region Monster Public Methods
	
	public IEnumerator GetMonsterTextureBundle(int monsterId, MonsterTextureBundle monsterTextureBundle)
	{
		var bundleName   	= GenerateMonsterBundleName(monsterId);
		
		// An open bundle with the same name is reused without a download; on that path the icon
		// table is not updated.
		if (_activeBundle != null)
		{
			if (_activeBundle.name == bundleName)
			{
				monsterTextureBundle.ball 			= _activeBundle.bundle.Load(GenerateTextureName(MonsterImageType.Ball, 		monsterId))	as Texture2D;
				
				monsterTextureBundle.dictionary 	= _activeBundle.bundle.Load(GenerateTextureName(MonsterImageType.Dictionary, 	monsterId))	as Texture2D;
				
				monsterTextureBundle.icon	 		= _activeBundle.bundle.Load(GenerateTextureName(MonsterImageType.Icon, 		monsterId))	as Texture2D;
				
				monsterTextureBundle.gameplay 		= _activeBundle.bundle.Load(GenerateTextureName(MonsterImageType.Gameplay, 	monsterId))	as Texture2D;
				
				yield break;
			}
			
			else
			{
				// release the current active asset first
				
				if (_activeBundle.bundle != null) _activeBundle.Unload();
			}
		}
		
		using(WWW www = WWW.LoadFromCacheOrDownload(Uri.EscapeUriString("https://bundles.example/bundle/android/v4.5/" + bundleName) + "?dl=1", 
			                                        AssetBundleVersionController.Instance.GetVersionForBundle(bundleName))) 
		{
			yield return www;
			
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.Log("[AssetBundleManager]" + "\n" + www.error);
				
				yield break;
			}
			
			// The new bundle stays open as the active one until a different monster bundle, or a
			// background or GUI load, replaces it.
			_activeBundle = new AssetBundleRef(www.assetBundle, bundleName);
			
			monsterTextureBundle.ball 			= _activeBundle.bundle.Load(GenerateTextureName(MonsterImageType.Ball, 		monsterId)) 	as Texture2D;
			
			monsterTextureBundle.dictionary 	= _activeBundle.bundle.Load(GenerateTextureName(MonsterImageType.Dictionary, 	monsterId)) as Texture2D;
			
			monsterTextureBundle.icon 			= _activeBundle.bundle.Load(GenerateTextureName(MonsterImageType.Icon, 		monsterId)) 	as Texture2D;
			
			monsterTextureBundle.gameplay 		= _activeBundle.bundle.Load(GenerateTextureName(MonsterImageType.Gameplay, 	monsterId)) 	as Texture2D;
			
			// Each fresh load records its icon, so later icon collections skip this id.
			_iconsTable.Add(monsterId, monsterTextureBundle.icon);
		}
	}
	
	public IEnumerator InitializeAllMonsterIcons()
	{
		int i 		= 0; int id 	= 0;
		
		JSONArray monsterData = DBManager.Instance.GetAllMonsterData();
		
		MonsterTextureBundle bundle = new MonsterTextureBundle();
		
		// Caps the walk at the smaller of the database row count and MonstersCount, which
		// FetchRemoteBundlesInfo sets from the content list. Rows past the cap are not visited.
		int maxMonstersCount = Mathf.Min(monsterData.Length, AssetConstants.MonstersCount);
		
		while(i < maxMonstersCount)
		{
			// One holder is reused and cleared on each pass, so a failed load leaves icon null and
			// nothing is stored for that id.
			bundle.Clear();
			
			id = (int)monsterData[i].Obj["id"].Number;
			
			if (_iconsTable.Exists(id))
			{
				i++;
				
				continue;						
			}			
			
			// Consecutive ids that share a bundle reuse the open bundle instead of reopening it.
			yield return StartCoroutine(GetMonsterTextureBundle(id, bundle));
			
			if (bundle.icon)
			{
				_iconsTable.Add(id, bundle.icon);
			}
				
			i++;
		}		
	}
	
	public void ClearBattleAssets()
	{
		_battleTable.Clear();
	}
	
	/// <summary>
	/// Clears the battle table, then loads gameplay textures for each distinct enemy in the quest's
	/// battle list. It then loads dictionary and ball textures for the party's monsters plus the
	/// friend's monster.
	/// </summary>
	public IEnumerator CollectRequiredBattleAssets(int areaId, int questId, bool isEvent, int partyId, int friendMonsterId)
	{
		ClearBattleAssets();
		
		List<int> monsterIds = new List<int>();
		
		MonsterTextureBundle bundle = new MonsterTextureBundle();
		
		int id = 0;
		
		// isEvent chooses event data or quest data for the same area and quest ids.
		JSONObject questData = isEvent ? DBManager.Instance.GetEventData(areaId, questId) : DBManager.Instance.GetQuestData(areaId, questId);
		
		// Enemy ids are gathered across all battles; the Contains check limits each monster to one
		// load even when it appears in several battles.
		JSONArray battleData = questData["battle_list"].Array;
		
		for (int i = 0; i < battleData.Length; i++)
		{
			var monsters = battleData[i].Obj["battles"].Array;
			
			for (int j = 0; j < monsters.Length; j++)
			{
				id = (int)monsters[j].Obj["monster_id"].Number;
				
				if (!monsterIds.Contains(id))
				{
					monsterIds.Add(id);
				}
			}
		}
		
		for(int x = 0; x < monsterIds.Count; x++)
		{
			yield return StartCoroutine(GetMonsterTextureBundle(monsterIds[x], bundle));
			
			_battleTable.Add(monsterIds[x], bundle.gameplay, MonsterImageType.Gameplay);
		}
		
		// The list is reused for the party, so an id that is both an enemy and a party member is
		// loaded twice, once for each texture set.
		monsterIds.Clear();
		
		// partyId indexes the player's parties array; each slot holds a monster box id, which
		// GetAllyBoxData maps to a monster id.
		var monsterBoxIds = DBManager.Instance.GetPlayerData()["parties"].Array[partyId].Obj["monster_box_id"].Array;
		
		for (int i = 0; i < monsterBoxIds.Length; i++)
		{
			id = (int)DBManager.Instance.GetAllyBoxData((int)monsterBoxIds[i].Number)["monster_id"].Number;
			
			if (!monsterIds.Contains(id))
			{
				monsterIds.Add(id);
			}
		}
		
		// The friend's monster is added only when no party member has the same id.
		if (!monsterIds.Contains(friendMonsterId))
		{
			monsterIds.Add(friendMonsterId);
		}
		
		for(int x = 0; x < monsterIds.Count; x++)
		{
			yield return StartCoroutine(GetMonsterTextureBundle(monsterIds[x], bundle));
			
			_battleTable.Add(monsterIds[x], bundle.dictionary, MonsterImageType.Dictionary);
			_battleTable.Add(monsterIds[x], bundle.ball, 	   MonsterImageType.Ball);
		}
	}
	
	public IEnumerator CollectMonsterIcons(List<int> monsterIds)
	{
		int i = 0;
		
		MonsterTextureBundle bundle = new MonsterTextureBundle();
		
		// Ids already in the icon table are skipped without a load; the caller's list is only
		// read.
		while(i < monsterIds.Count)
		{				
			if (_iconsTable.Exists(monsterIds[i]))
			{
				i++;
				
				continue;
			}
			
			bundle.Clear();
			
			yield return StartCoroutine(GetMonsterTextureBundle(monsterIds[i], bundle));
			
			if (bundle.icon)
			{
				_iconsTable.Add(monsterIds[i], bundle.icon);
			}
			
			i++;
		}
	}
	
	/// <summary>
	/// Returns null for an id whose icon has not been collected.
	/// </summary>
	public Texture2D GetMonsterIcon(int monsterId)
	{
		return _iconsTable.Get(monsterId);
	}
	
	public Texture2D GetBattleMonsterBall(int monsterId)
	{
		return _battleTable.Get(monsterId, MonsterImageType.Ball);
	}
	
	public Texture2D GetBattleMonsterDict(int monsterId)
	{
		return _battleTable.Get(monsterId, MonsterImageType.Dictionary);
	}
	
	public Texture2D GetBattleMonsterGameplay(int monsterId)
	{
		return _battleTable.Get(monsterId, MonsterImageType.Gameplay);
	}
	
	#endregion
	
	#region Private Methods

	private string GenerateBGBundleName(string element, int variant)
	{
		// Background variants are grouped into bundles of BGBundleSize, numbered from 1. Example:
		// with a size of 10, variants 0 to 9 map to bundle 1 and variant 10 to bundle 2. The
		// element is lowercased first.
		return string.Format(AssetConstants.BGBundleNameFormat, element.ToLower(), (( variant / AssetConstants.BGBundleSize ) + 1), AssetConstants.BundleExtension);
	}
		
	private string GenerateGUIBundleName()
	{
		return string.Format(AssetConstants.GUIBundleNameFormat, AssetConstants.ImageQuality, AssetConstants.BundleExtension);
	}
		
	private string GenerateMonsterBundleName(int monsterId)
	{
		// Monster ids start at 1, hence the minus one. Example: with a size of 10, ids 1 to 10
		// fall in bundle 1 and id 11 in bundle 2.
		return string.Format(AssetConstants.MonsterBundleNameFormat, AssetConstants.ImageQuality, ((monsterId - 1) / AssetConstants.MonsterBundleSize) + 1, AssetConstants.BundleExtension);
	}
	
	private string GenerateBGTextureName(int variant)
	{
		// D3 pads the variant to three digits, so variant 7 gives 007-background; values over 999
		// keep all their digits.
		return string.Format("{0:D3}-{1}", variant, "background");
	}
		
	private string GenerateWallTextureName(int variant, bool isVertical)
	{
		// The chosen pattern decides which of the two tags is printed: variant 7 gives 007-wall-V
		// when vertical and 007-wall-H otherwise.
		return string.Format(isVertical ? "{0:D3}-{1}" : "{0:D3}-{2}", variant, "wall-V", "wall-H");
	}
		
	private string GenerateTextureName(MonsterImageType imageType, int monsterId)
	{		
		// Example: monster 42 with the ball image type gives 042-ball.
		return string.Format("{0:D3}-{1}", monsterId, GetImageTypeTag(imageType));
	}
		
	private string GetImageTypeTag (MonsterImageType type)
	{
		// A type with no tag gives an empty string, which produces a name such as 042-.
		string str = string.Empty;
		
		switch (type)
		{
			case MonsterImageType.Icon: str = "icon"; break;
				
			case MonsterImageType.Ball: str = "ball"; break;
				
			case MonsterImageType.Dictionary: str = "dic"; break;
				
			case MonsterImageType.Gameplay: str = "gameplay"; break;
		}
		
		return str;		
	}

	#endregion
}
