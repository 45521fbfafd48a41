/*
 * Title backdrop that survives scene loads. It picks the title sprite for the current language and
 * exposes the tap-to-start label for the title sequence to show and hide.
 */
using UnityEngine;

public class TitleBackDropManager : MonoBehaviour
{
	[SerializeField] private UISprite titleSprite;
	[SerializeField] private GameObject tapToStartLabel;
	
	public static TitleBackDropManager Instance
	{
		get; 
		private set;
	}
	
	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(this.gameObject);

        if (Constants.Language == "zh_hans")
        {
            titleSprite.spriteName = "texture_gui_title_chineseSimplified";
        }
        else if (Constants.Language == "zh_hant")
        {
            titleSprite.spriteName = "texture_gui_title_chineseTraditional";
        }
        else 
        {
            // Any language other than the two Chinese codes gets the English title.
            titleSprite.spriteName = "texture_gui_title_english";
        }

		titleSprite.Update();
		
		HideTapToStart();
	}
	
	public void ShowTapToStart()
	{
		tapToStartLabel.SetActive(true);	
	}
	
	public void HideTapToStart()
	{
		tapToStartLabel.SetActive(false);
	}
	
	public void Dismiss()
	{
		// Instance is cleared first, so later lookups find null rather than a destroyed object.
		Instance = null;
		GameObject.Destroy(this.gameObject);
	}
}
