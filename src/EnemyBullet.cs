/*
 * Moves an enemy projectile every frame and raycasts a 2-unit segment that starts one unit behind
 * it, on layers 12, 18 and 21. On a hit it sends Damage with the reversed direction as from, moves
 * the object 100 units aside and hands it to ObjectPoolManager.DestroyPooled.
 */
using UnityEngine;

public class EnemyBullet : Bullet
{
	private const int castLayer = (1 << 12) | (1 << 18) | (1 << 21);
	/// <summary>
	/// These are static and shared by every bullet, which works because they are only read within
	/// the same Update that fills them.
	/// </summary>
	static RaycastHit hit;
	static Transform hitTransform;

	private void Update()
	{
		thisTransform.position += moveForward * Time.deltaTime;
	
		if (Physics.Raycast(thisTransform.position - forward, forward, out hit, 2f, castLayer))
		{
			hitTransform = hit.transform;
			param.from = -forward;
			hitTransform.SendMessage("Damage", param, SendMessageOptions.DontRequireReceiver);
			thisTransform.Translate(new Vector3(100, 0, 0));
			ObjectPoolManager.DestroyPooled(gameObject);
		}
	}
}
