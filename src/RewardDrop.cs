/*
 * Reward pickup that is launched with a velocity, becomes claimable after claimDelay and is
 * claimed by a touch within 1.05 world units. If it goes unclaimed, it blinks and then
 * deactivates; claiming stops both timers, reports the reward to BattleManager and deactivates it.
 * Its coroutines are started by name so that Update can stop them by name.
 */
using UnityEngine;
using System.Collections;

public class RewardDrop : MonoBehaviour {
	public int amount;
	public RewardType rewardType = RewardType.Gold;
	public int id;
	public SpriteRenderer spriteRenderer;
	public float blinkingSpeed = 1.0f;	// the higher it is the faster it blinks

	private bool canClaim = false;
	private float claimDelay = 0.7f;

	public bool isClaimed = false;

	public float coinMinVelocity = 0.5f;
	public float coinMaxVelocity = 0.5f;

	private void Update() {
		// Taps are ignored until StartCountdownTimer has run for claimDelay seconds.
		if (!canClaim) return;

		// A far-off default keeps frames without a touch from claiming.
		Vector2 touchPos = new Vector2(1000, 1000);
		
		if (Input.touchCount > 0) {
			touchPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
		}

		if (Vector3.Distance(transform.position, touchPos.GetVector3()) <= 1.05f) {
			StopCoroutine("Blink");
			StopCoroutine("StartCountdownTimer");

			Claim();
		}


	}

	protected virtual void Claim() {
		if (rewardType == RewardType.Gold) {
			SoundManager.Instance.Play(SFX.CoinPickup);
			RewardParticleHelper.Instance.EmitParticle(transform.position);
		} else {
			SoundManager.Instance.PlayWithDelay(SFX.OpenChest, 0.35f);
		}

		// The velocity is zeroed before deactivating, so the next activation starts at rest until
		// Dropped sets a new launch.
		rigidbody2D.velocity = Vector2.zero;

		BattleManager.Instance.AddReward(rewardType, amount, id);

		gameObject.SetActive(false);
	}

	private IEnumerator StartCountdownTimer() {
		float timer = claimDelay;
		while (true) {
			timer -= Time.deltaTime;
			if (timer <= 0f) {
				canClaim = true;
				break;
			}
			yield return null;
		}

		// Once claimable, the drop shows steadily until the timer falls to 4, blinks until 2, then
		// disappears. Example: with a disappear time of 10 it stays 6 seconds, blinks 2 more and
		// vanishes 8 seconds after becoming claimable.
		timer = Constants.rewardDisappearTime;
		
		while (true) {
			timer -= Time.deltaTime;
			if (timer <= 4f) {
				break;
			}
			yield return null;
		}

		StartCoroutine("Blink");

		while (true) {
			timer -= Time.deltaTime;
			if (timer <= 2f) {
				break;
			}
			yield return null;
		}
		
		gameObject.SetActive(false);
	}

	private IEnumerator Blink() {
		// t gains blinkTime per second, so each fade takes 2 / blinkingSpeed seconds; the default
		// of 1.0 gives 2 seconds per fade.
		float blinkTime = blinkingSpeed / 2;

		float t = 0f;
		float alphaTarget = 0f;
		float alphaOrigin = 1f;
		Color c = spriteRenderer.material.color;

		while (true) {
			t += Time.deltaTime * blinkTime;
			c.a = Mathf.Lerp(alphaOrigin, alphaTarget, t);
			spriteRenderer.material.color = c;
			
			yield return null;
			
			// Checked after the yield, so the frame that ends a fade shows the target alpha before
			// the direction swaps.
			if (t >= 1f) {
				float temp = alphaOrigin;
				alphaOrigin = alphaTarget;
				alphaTarget = temp;
				t = 0f;
			}
		}

	}

	public void SetAmount(int amount) {
		this.amount = amount;
	}

	public void SetRewardTypeAndId(RewardType rewardType, int id) {
		this.rewardType = rewardType;
		this.id = id;
	}

	public void SetRewardTypeAndAmount(RewardType rewardType, int amount) {
		this.rewardType = rewardType;
		SetAmount(amount);
	}

	public void Dropped(float angle, Vector3 position) {
		gameObject.transform.position = position;
		Dropped(angle);
	}

	public void Dropped(float angle) {
		gameObject.SetActive(true);
		canClaim = false;
		// Alpha is reset because an earlier Blink can leave the sprite partly transparent.
		Color c = spriteRenderer.material.color;
		c.a = 1f;
		spriteRenderer.material.color = c;

		if(rewardType == RewardType.Gold) {
			// Angle 0 launches straight up and 90 launches to the right; speed is random between
			// coinMinVelocity and coinMaxVelocity.
			rigidbody2D.velocity = new Vector2(Mathf.Sin(Mathf.Deg2Rad * angle), Mathf.Cos(Mathf.Deg2Rad * angle)).normalized * Random.Range(coinMinVelocity, coinMaxVelocity);
		}
		else {
			rigidbody2D.velocity = new Vector2(Mathf.Sin(Mathf.Deg2Rad * angle), Mathf.Cos(Mathf.Deg2Rad * angle)).normalized * Random.Range(coinMinVelocity, coinMaxVelocity);
		}
		
		StartCoroutine("StartCountdownTimer");
	}
}
