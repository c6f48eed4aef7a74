/*
 * A crate that takes damage until its health runs out, then crashes. On crashing it spawns a
 * broken-box effect and a bonus pickup at its spot, and fades itself back into the object pool.
 * The destroyed flag makes the crash path run once per box.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
public class BonusBox:GetDamage
{
    public GameObject brokenBoxPrefab;
    public GameObject c4prefab;
    public GameObject bonus;
    public Transform shadow;
    public MeshRenderer render;
    public GameObject[] bonuses;
	public int health;
	public bool isBroken=false;

	private Material _mat;
	int curentHealth;
	bool destroyed;
	static SoundManger _sm;

    void Start()
    {
        // In Attack mode, a box with a C4 prefab drops C4, replacing any bonus set before Start
        // runs.
        if (c4prefab != null && Game.gameMode == GameMode.Attack)
        {
            bonus = c4prefab;
        }

        curentHealth = health;
        _sm = SoundManger.instance;
        _mat = render.material;
		destroyed= false;
        if (isBroken)
        {
			// A box placed already broken only fades out over 0.25 s and returns to the pool,
			// without enabling its collider.
			_mat.renderQueue=-10;
            StartCoroutine(Mathfx.FadeOut(_mat, gameObject, 0.25f, DestroyIt));
        }
        else
        {
            collider.enabled = true;
        }
    }

    void OnParticleCollision(GameObject other)
    {
        Damage(new BulletParams() { damage = 30, from = -other.transform.forward });
    }


    public override void Damage(BulletParams param)
    {
		if (destroyed)
			return;

        curentHealth -= param.damage;
        _sm.PlayFX(_sm.boxHit);
        if (curentHealth <= 0)
		{
			// This is set before Destroy, so hits that land during the fade do nothing.
			destroyed=true;
            Destroy();
		}
    }
	
	
	public void Destroy(){
        _sm.PlayFX(_sm.boxCrash);
        collider.enabled = false;
		// The pieces and the bonus keep the box's x and z, but take their own prefab's height.
		ObjectPoolManager.CreatePooled(brokenBoxPrefab,new Vector3(transform.position.x, brokenBoxPrefab.transform.position.y,transform.position.z),Quaternion.Euler( 270, 0, 0 ));

        if (bonus == null)
        {
		    int r = UnityEngine.Random.Range(0, bonuses.Length);

		    bonus = bonuses[r];
        }
        ObjectPoolManager.CreatePooled(bonus, new Vector3(transform.position.x, bonus.transform.position.y, transform.position.z), Quaternion.Euler(270, 0, 0));

        shadow.gameObject.active = false;
        StartCoroutine(Mathfx.FadeOut(_mat, gameObject, 2.5f, DestroyIt));
	}


    private void DestroyIt()
    {
        ObjectPoolManager.DestroyPooled(gameObject);
    }

    void OnDisable()
    {
        // This stops a fade that is still running when the box is pooled away.
        StopAllCoroutines();
    }
}
