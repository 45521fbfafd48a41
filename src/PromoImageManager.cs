using UnityEngine;
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Loads the promo bundles listed in the content info once the bundles are up to date, and serves
/// their banner textures (e.g. for the summon offers) by name.
/// </summary>
public class PromoImageManager : MonoBehaviour {

	public static PromoImageManager Instance;

	private string remoteBundlesURL = "https://bundles.example/bundle/android/v4.5/";

	private List<AssetBundle> promoBundles = new List<AssetBundle>();

	private Dictionary<string, Texture> promoTextures = new Dictionary<string, Texture>();

	void Awake() {
		if (Instance != null) {
			Destroy(gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public IEnumerator UpdatePromoImage() {
		List<string> bundleNames = new List<string>();

		// The promo bundle names are only known from the content info.
		using (WWW www = new WWW(remoteBundlesURL + AssetConstants.ContentUpdateFileName + "?dl=1")) {
			yield return www;

			if (!string.IsNullOrEmpty(www.error)) {
				Debug.Log("[PromoImageManager]" + "\n" + www.error);
				yield break;
			}

			XmlDocument contentUpdateXML = new XmlDocument();
			contentUpdateXML.XmlResolver = null;
			contentUpdateXML.LoadXml(www.text);

			XmlNode promo = contentUpdateXML.SelectSingleNode(string.Format("/AssetBundles/Textures/Promo/Quality[@level='{0}']", AssetConstants.ImageQuality));

			foreach (XmlNode bundle in promo.ChildNodes) {
				bundleNames.Add(string.Format("{0}.{1}", bundle.InnerText, AssetConstants.BundleExtension));
			}
		}

		// Bundles loaded by an earlier update are released first; they are kept loaded until then,
		// so their textures can be read at any time.
		for (int i = 0; i < promoBundles.Count; i++) {
			promoBundles[i].Unload(false);
		}
		promoBundles.Clear();
		promoTextures.Clear();

		for (int i = 0; i < bundleNames.Count; i++) {
			using (WWW www = WWW.LoadFromCacheOrDownload(Uri.EscapeUriString(remoteBundlesURL + bundleNames[i]) + "?dl=1",
			                                             AssetBundleVersionController.Instance.GetVersionForBundle(bundleNames[i]))) {
				yield return www;

				if (!string.IsNullOrEmpty(www.error) || www.assetBundle == null) {
					Debug.Log("[PromoImageManager]" + "\n" + www.error);
					continue;
				}

				promoBundles.Add(www.assetBundle);
			}
		}

		Debug.Log("[PromoImageManager] Promo bundles loaded: " + promoBundles.Count);
	}

	/// <summary>
	/// Null when no promo bundle holds a texture of that name.
	/// </summary>
	public Texture GetPromoSummonTexture(string textureName) {
		if (promoTextures.ContainsKey(textureName)) {
			return promoTextures[textureName];
		}

		for (int i = 0; i < promoBundles.Count; i++) {
			Texture texture = promoBundles[i].Load(textureName) as Texture;

			if (texture != null) {
				promoTextures.Add(textureName, texture);
				return texture;
			}
		}

		return null;
	}
}
