/*
 * Plays the explosion sound when the object starts and destroys the object two seconds later.
 */
using UnityEngine;
using System.Collections;

public class Explosion : MonoBehaviour
{
	IEnumerator Start()
	{
		SoundManger.instance.PlayFX(SoundManger.instance.explosion);
		yield return new WaitForSeconds(2f);
		Destroy(gameObject);
	}
}
