/*
 * Schedules bonus crates during a game. After GameStarted it repeatedly picks a bonus prefab,
 * waits a random interval, and places a crate carrying that bonus on free ground in a ring around
 * the base center. Emitted types are kept newest-first in _typesEmmited until a BonusTaken event
 * removes them. A pick matching the newest untaken type is retried half a second later.
 * SelfDefence and Defend emit nothing, Endless adds its own list, and Attack mostly emits C4.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;
public class BonusManager:MonoBehaviour
{
    public static BonusManager instance=null;
	public bool enable=false;
    public GameObject bonusBox;
    public GameObject bonusC4;
    public GameObject[] bonuses;
    public GameObject[] endlessBonuses;
    public float emmitRadius;
    public float distanceFromCenter;
    public float checkRadius;
	public int startAfterSeconds;
	public Vector2 emmitingIntervalRnd;
	/// <summary>
	/// Layer mask for CheckSphere; a crate is placed only where nothing on these layers overlaps.
	/// </summary>
	const int CHECKLAYERS= 373760;	
	float _interval;
    readonly List<BonusType> _typesEmmited=new List<BonusType>();

    void Awake()
    {
        instance = this;
        EventManager.AddListener("GameStarted", StartIt);
        EventManager.AddListener("BonusTaken", OnBonusTaken);
    }

	void StartIt(){
		
        // Runs once, because the listener removes itself.
        EventManager.RemoveListener("GameStarted", StartIt);
        if (Game.gameMode == GameMode.SelfDefence || Game.gameMode == GameMode.Defend)
        {
            return;
        }

        if (Game.gameMode == GameMode.Endless)
        {
            GameObject[] n = new GameObject[bonuses.Length+endlessBonuses.Length];
            bonuses.CopyTo(n,0);
            Array.Copy(bonuses, n, 0);
            Array.Copy(endlessBonuses, 0, n, bonuses.Length, endlessBonuses.Length);
            bonuses = n;
        }

        _interval = UnityEngine.Random.Range(emmitingIntervalRnd.x, emmitingIntervalRnd.y);
        Invoke("EmmitRandomBonus", startAfterSeconds);
    }

    void OnBonusTaken(object bonusType)
    {
        // List.Remove drops the first match, which is the most recently emitted crate of that
        // type.
        _typesEmmited.Remove((BonusType)bonusType);
    }

    void EmmitRandomBonus()
    {
        int r = UnityEngine.Random.Range(0, bonuses.Length);
        GameObject bonus = bonuses[r];

        // Random.value is above 0.25 about 75% of the time, so in Attack most crates carry C4.
        if (UnityEngine.Random.value > 0.25f && Game.gameMode == GameMode.Attack)
        {
            bonus = bonusC4;
        }

        BonusType bt = bonus.GetComponent<Bonus>().bonusType;

        if (Game.gameMode == GameMode.Endless && bonus.GetComponent<Bonus>().bonusType == BonusType.Repair)
        {
            // This overwrites the Repair entry in the array itself, so in Endless every later pick
            // of that slot yields the first bonus.
            bonuses[r] = bonuses[0];
            bonus = bonuses[0];
            bt = bonus.GetComponent<Bonus>().bonusType;
        }
        if (_typesEmmited.Count != 0 && _typesEmmited[0]==bt)
        {
            Invoke("EmmitRandomBonus", .5f);
            return;   
        }

        _interval = UnityEngine.Random.Range(emmitingIntervalRnd.x, emmitingIntervalRnd.y);
        // Recorded when picked: the next pick may come before the crate is placed.
        _typesEmmited.Insert(0, bonus.GetComponent<Bonus>().bonusType);
        StartCoroutine(RandomBonusEmmiter(bonus, _interval));
        Invoke("EmmitRandomBonus", _interval);
	}

	IEnumerator RandomBonusEmmiter(GameObject bonus, float pause){
		
        yield return new WaitForSeconds(pause);
		while(true){
			Vector2 rnd= UnityEngine.Random.insideUnitCircle*emmitRadius;
			Vector3 randomCircuisPosition=new Vector3(rnd.x, 0, rnd.y);
			// Resamples every 0.2 s while the point lies within distanceFromCenter of the origin.
			// With distanceFromCenter 4, the sample (3, 0, 2) has squared length 13 ≤ 16 and is
			// rejected.
			while((randomCircuisPosition-Vector3.zero).sqrMagnitude<=distanceFromCenter*distanceFromCenter){
				rnd= UnityEngine.Random.insideUnitCircle*emmitRadius;
				randomCircuisPosition=new Vector3(rnd.x, 0, rnd.y);
				yield return new WaitForSeconds(0.2f);
			}
			randomCircuisPosition+=Base.instance.center;
			if(!Physics.CheckSphere(randomCircuisPosition, checkRadius, CHECKLAYERS)){
                randomCircuisPosition.y = 0.5f;
                           
                GameObject bonusBoxObject = ObjectPoolManager.CreatePooled(bonusBox, randomCircuisPosition, bonusBox.transform.rotation);
                BonusBox b = bonusBoxObject.GetComponent<BonusBox>();
                b.bonus = bonus;

                b.enabled = true;
				yield return null;
				break;
			}
		}
    }

    bool IsInSceneEqualsMax(int max, BonusType type)
    {
        int i = _typesEmmited.FindAll((t)=> t == type).Count;
        return i>= max;
    }

    void OnDestroy()
    {
        EventManager.RemoveListener("GameStarted", StartIt);
        EventManager.RemoveListener("BonusTaken", OnBonusTaken);
    }
}
