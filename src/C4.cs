/*
 * A single timed bomb. Awake keeps the first instance as a static singleton, scales the radius
 * sphere, detaches the c4point marker and hides the bomb. StartIt shows a countdown that ticks
 * once a second and pulses the sphere colour. When the count passes zero, the bomb damages
 * MoneyTruck.instance, sends Damage to colliders in range and shows an explosion. PowerOff then
 * hides it, stops timers and coroutines, and clears Game.c4planted.
 */
using UnityEngine;
using System.Collections;

public class C4 : MonoBehaviour
{
	public int time;
	public int damage;
	public float radius;
	public GameObject sphere;
	public GameObject explose;
	public GameObject c4point;
	public TextMesh timerText;
	private Material sphereMat;
	private int curentTime;

	private Color brightcolor;
	private Color fullalpha;

	public static C4 instance;

	private void Awake()
	{
		// Later copies destroy themselves, so instance stays the first one created.
		if (instance) { Destroy(gameObject); return; }
		instance = this;
		transform.parent = null;
		sphere.transform.localScale *= radius;
		sphereMat = sphere.renderer.material;
		gameObject.SetActive(false);
		c4point.active = true;
		c4point.transform.parent = null;
		brightcolor = sphereMat.GetColor("_Color");
		fullalpha = brightcolor;
		// fullalpha is the sphere colour with alpha 0. The pulse fades between it and the original
		// colour.
		fullalpha.a = 0f;
	}

	public void StartIt()
	{
		Voices.PlayWeapons(Voices.instance.c4);
		SoundManger.instance.PlayFX(SoundManger.instance.menuClick);
		curentTime = time;
		timerText.gameObject.active = true;
		timerText.text = curentTime.ToString();
		// Cancelling first keeps a repeated StartIt from running two countdowns at once.
		CancelInvoke();
		InvokeRepeating("CountDown", 1f, 1f);

		StartCoroutine(ImpulseTheMaterial(brightcolor, fullalpha, sphereMat, .5f));
	}

	public void PowerOff()
	{
		StopAllCoroutines();
		CancelInvoke();
		gameObject.SetActive(false);
		c4point.active = true;

		timerText.gameObject.active = false;
		Game.c4planted = false;
	}

	private void CountDown()
	{
		curentTime--;
		timerText.text = curentTime.ToString();
		// The text is updated before the check, so the bomb goes off on the tick after zero. For
		// example, time 3 shows 2, 1, 0, -1 and explodes at -1, about four seconds after StartIt.
		if (curentTime < 0)
		{
			MoneyTruck.instance.MakeDamage(damage);
			DamageAround();
			PowerOff();
		}
	}

	void DamageAround()
	{
		GameObject exp = Instantiate(explose, transform.position, explose.transform.rotation) as GameObject;
		CameraControll.shakeInt = 0.25f;
		exp.transform.localScale *= 2f;
		// The overlap uses half of radius and layers 10 and 12. Each collider gets its own
		// BulletParams with the bomb position as from.
		Collider[] cols = Physics.OverlapSphere(transform.position, radius * .5f, (1 << 10) | (1 << 12));

		foreach (Collider col in cols)
		{
			BulletParams param = new BulletParams() { damage = damage, from = this.transform.position };
			col.transform.SendMessage("Damage", param, SendMessageOptions.DontRequireReceiver);
		}
		Voices.PlayWeapons(Voices.instance.rocket);

	}

	IEnumerator ImpulseTheMaterial(Color from, Color to, Material mat, float impulseSpeed)
	{
		// This loop runs until PowerOff calls StopAllCoroutines. Each half starts a lerp lasting
		// impulseSpeed and waits that long before reversing.
		while (true)
		{
			StartCoroutine(Mathfx.LerpColor(from, to, impulseSpeed, mat, to));
			yield return new WaitForSeconds(impulseSpeed);
			StartCoroutine(Mathfx.LerpColor(to, from, impulseSpeed, mat, from));
			yield return new WaitForSeconds(impulseSpeed);
		}
	}

	private void OnDestroy()
	{
		Destroy(c4point.gameObject);
	}
}
