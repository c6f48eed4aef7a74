/*
 * Counts down from detonateTimer once a second on a TextMesh. When the count reaches zero, it
 * shakes the camera, plays a sound and calls the inherited parameterless OnTriggerEnter.
 */
using UnityEngine;

public class Dynamite : MassiveWeapon
{
	public TextMesh time;

	private int curentTime;
	public int detonateTimer = 5;
	void Start()
	{
		enabled = true;
		curentTime = detonateTimer;
		time.text = curentTime.ToString();
		InvokeRepeating("Count", 1f, 1f);
	}

	private void Count()
	{
		curentTime--;
		// The check happens on the decrement that reaches zero, so the default of 5 detonates five
		// seconds after Start.
		if (curentTime == 0) Detonate();
		time.text = curentTime.ToString();	
	}

	private void Detonate()
	{
		CameraControll.shakeInt = .1f;
		Voices.PlayWeapons(Voices.instance.rocket);
		OnTriggerEnter();
	}
}
