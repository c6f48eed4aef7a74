/*
 * Base for projectiles that move once Init has run. Awake caches the transform and a BulletParams
 * and disables the component, so subclass Update does nothing until Init re-enables it. Init
 * copies damage and derives forward, half-forward and per-second movement from the current facing.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
	public float moveSpeed;
	[HideInInspector]
	public int damage;

	protected Transform thisTransform;
	protected BulletParams param;

	[HideInInspector]
	public Vector3
		forward,
		halfForward;
	protected Vector3 moveForward;

	private void Awake()
	{
		gameObject.AddComponent<MeshRenderer>();
		thisTransform = transform;
		param = new BulletParams() { damage = damage };

		enabled = false;
	}

	public void Init()
	{
		enabled = true;
		param.damage = damage;
		forward = thisTransform.forward;
		halfForward = forward * .5f;
		moveForward = forward * moveSpeed;
	}
}
