/*
 * Drives the boss health bar. SetupUi sets it up and shows it, UpdateHealth redraws the label and
 * fill, and HideBar hides it.
 */
using UnityEngine;

public class UIBossHealthManager : MonoBehaviour {
    
    public static UIBossHealthManager Instance;

    public GameObject bossHpBar;

    public int health;
    public int maxHealth;

    public UILabel currentHealthLabel;
    public UILabel maxHealthLabel;

    public UISprite healthSprite;
    public UISprite elementSprite;

    void Awake()
    {
        Instance = this;
    }

    public void SetupUi(int health, int maxHealth, Elements element)
    {
        this.health = health;
        this.maxHealth = maxHealth;

        // The fill starts full no matter what health is passed in.
        healthSprite.fillAmount = 1f;

        elementSprite.spriteName = DBManager.Instance.GetElementSpriteName(element);

        currentHealthLabel.text = health + " / " + maxHealth;

        bossHpBar.SetActive(true);
    }

    public void UpdateHealth(int health)
    {
        // Negative health is clamped to 0. The fill is health divided by maxHealth, so 250 of 1000
        // gives 0.25. A maxHealth of 0 makes the float division give infinity or NaN instead of
        // throwing.
        this.health = Mathf.Max(0, health);

        currentHealthLabel.text = this.health + " / " + maxHealth;

        healthSprite.fillAmount = (float)this.health / (float)maxHealth;
    }

    public void HideBar()
    {
        bossHpBar.SetActive(false);
    }
}
