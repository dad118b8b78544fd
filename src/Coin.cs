/*
 * Runs a collectible coin. It pops up from where it spawns and falls under gravity until it drops
 * below a random landing height. One second after landing it collects itself, unless CollectCoin
 * is called first. Collecting fires OnCollect, plays a random sound, spawns a floating "+amount"
 * label, hides the Art child and sends the coin toward a fixed point. The coin is destroyed when
 * it arrives or after half a second. Update picks the fall phase or the fly phase from
 * isCollected, and OnCollect must be assigned before collection because it is invoked
 * unconditionally.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

using EvvaVo2;

public class Coin : MonoBehaviour {
	AudioUnit_Multiple multipleSoundUnit;

	[HideInInspector]
	public float coinAmount;

	bool isCollected;

	public AudioClip[] coinCollectSounds;

	[HideInInspector]
	public bool isLeftoverCoin;

	public delegate void Callback(Coin coin);
	public Callback OnCollect;

	float xSpeed;
	float ySpeed;

	[HideInInspector]
	public Vector2 targetPos;

	float xMaxSpeed;
	float yMaxSpeed;

	Vector2 speedRatio;

	bool isLanded;

	/// <summary>
	/// Seconds a landed coin waits before collecting itself. Update counts it down only once
	/// isLanded is set.
	/// </summary>
	[HideInInspector]
	float autoCollect = 1f;
	float accelerationSpeed = 1f;

	[HideInInspector]
	public float MaxSpeed = 20f;
	/// <summary>
	/// Gravity and fallSpeed are per-frame amounts tuned for 60 fps; the movement code scales them
	/// by 60 * Time.deltaTime.
	/// </summary>
	float gravity = 0.98f;
	float fallSpeed = -15f;

	void Awake() {
		multipleSoundUnit = GameObject.Find("Game/Utils/Sounds").GetComponent<AudioUnit_Multiple>();
	}

	void Start() {
		DropCoin();
	}

	void DropCoin() {
		// The coin starts with a small sideways drift and a strong upward push. Its landing target
		// is offset from the spawn point by up to 15 sideways, and from 35 below to 75 above.
		xSpeed = Random.Range(-2f, 2f);
		ySpeed = Random.Range(10f, 20f);

		float tX = 0;
		float tY = 0;

		tX = Random.Range(-15f, 15f);
		tY = Random.Range(-35f, 75f);

		tX += transform.position.x;
		tY += transform.position.y;

		targetPos = new Vector2(tX, tY);
	}

	public void CollectCoin() {
		// Stops a second collection, since both a direct call and the auto-collect timer reach
		// this method.
		if (isCollected)
			return;

		OnCollect(this);

		xSpeed = Random.Range(-5f, -3f);
		ySpeed = Random.Range(3f, 5f);

		targetPos = new Vector2(473, 637);
		isCollected = true;

		// Passes the horizontal and vertical gaps and MaxSpeed to Utils_ValueTween.GetSpeedRatio.
		// The result's x and y become the per-axis speed limits that UpdateTo tweens toward.
		speedRatio = Utils_ValueTween.GetSpeedRatio(Mathf.Abs(transform.position.x - targetPos.x), Mathf.Abs(targetPos.y - transform.position.y), MaxSpeed);

		xMaxSpeed = speedRatio.x;
		yMaxSpeed = speedRatio.y;

		transform.FindChild("Art").gameObject.SetActive(false);
		// This destroys the coin after 0.5 s even if UpdateTo has not yet reached the target.
		StartCoroutine(Remove());

		int rand = Random.Range(0, coinCollectSounds.Length);
		multipleSoundUnit.PlaySound(coinCollectSounds[rand]);

		AddAnimatedTF(Vector2.zero, "+" + coinAmount.ToString("0"));
	}

	void AddAnimatedTF(Vector2 pos, string text) {
		pos = transform.FindChild("Art").transform.position;

		GameObject animatedText = (Instantiate(Resources.Load("Coin Text Prefab"), pos, Quaternion.identity)as GameObject); 

		animatedText.GetComponent<AnimatedText>().SetColor(Color.yellow);
		animatedText.GetComponent<AnimatedText>().SetText(text);
		animatedText.transform.SetParent(GameObject.Find("Canvas/Screens").transform);

		for (float randomXPos = 0, randomYPos = 0; Mathf.Abs(randomXPos) < 5 || Mathf.Abs(randomYPos) < 5; randomXPos = Random.Range(-15, 15), randomYPos = Random.Range(-15, 15)) {}
	}

	IEnumerator Remove() {
		yield return new WaitForSeconds(0.5f);
		Destroy(this.gameObject);
	}

	public void SetText(string text) {
		GetComponent<TextMesh>().text = text;
	}

	/// <summary>
	/// Applies the sorting layer and order to the SpriteRenderer on the first child.
	/// </summary>
	public void SetLayer(string layerID, int sortID = 0) {
		transform.GetChild(0).GetComponent<SpriteRenderer>().sortingLayerName = layerID;
		transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = sortID;
	}

	void Update() {
		if (!isCollected) {
			if (isLanded) {
				autoCollect -= Time.deltaTime;
				if (autoCollect <= 0) {
					CollectCoin();
				}
				return;
			}
			UpdateFallToGround();
		} else {
			UpdateTo();
		}
	}

	void UpdateTo() {
		transform.position = new Vector2(transform.position.x + xSpeed * (60 * Time.deltaTime), transform.position.y + ySpeed * (60 * Time.deltaTime));
		xSpeed = Utils_ValueTween.TweenValue(xSpeed, xMaxSpeed, accelerationSpeed, false);
		ySpeed = Utils_ValueTween.TweenValue(ySpeed, yMaxSpeed, accelerationSpeed, false);

		if (totalDistance < 20f) {
			OnArrived();
			return;
		}
	}

	public void OnArrived() {
		Destroy(this.gameObject);
	}

	void UpdateFallToGround() {
		// Landing is tested only while falling. If the peak of the arc is already below
		// targetPos.y, the coin lands on the first falling frame.
		if (ySpeed < 0) {
			if (transform.position.y < targetPos.y) {
				isLanded = true;
			}
		}

		transform.position = new Vector2(transform.position.x + xSpeed * (60 * Time.deltaTime), transform.position.y + ySpeed * (60 * Time.deltaTime));
		// The clamp runs before gravity is subtracted, so the speed used next frame can be
		// slightly below fallSpeed.
		if (ySpeed < fallSpeed)
			ySpeed = fallSpeed;

		ySpeed -= gravity * (60 * Time.deltaTime);
	}

	/// <summary>
	/// Manhattan distance to targetPos; UpdateTo treats any value under 20 as arrived.
	/// </summary>
	float totalDistance {
		get {
			float xAbs = Mathf.Abs(transform.position.x - targetPos.x);
			float yAbs = Mathf.Abs(transform.position.y - targetPos.y);

			return xAbs + yAbs;
		}
	}
}
