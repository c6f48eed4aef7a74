/*
 * Counts live enemies. Slot 0 of _enemyCounter is the total, and the other slots count each type
 * index passed to AddEnemy and DelEnemy. In Survival, a removal that empties the field after the
 * last wave marks the level done.
 */
using UnityEngine;
public class EnemiesManager:MonoBehaviour
{
	int _counterType1, _counterType2, _counterType3;
    readonly int[] _enemyCounter = new int[6];
    int totalEnemiesWere;
	public static EnemiesManager instance;
    public int limitEnemiesForLevel=50;

    public int enemyCount
        {
            get
            {
                return _enemyCounter[0];
            }
        }

    public int HowMuchOfType(int type)
    {
        return _enemyCounter[type];
    }


	void Awake ()
	{
		instance = this;
        // ResetCounter unsubscribes itself, so totalEnemiesWere is zeroed only on the first Day
        // event.
        EventManager.AddListener("Day", ResetCounter);
	}

     public void AddEnemy(int type)
    {
        totalEnemiesWere++;
		_enemyCounter[0]++;
        _enemyCounter[type]++;
    }


    public void DelEnemy(int type)
    {
		
		_enemyCounter[0]--;
        _enemyCounter[type] --;

        if(Game.gameMode == GameMode.Survival)
        {
                if (_enemyCounter[0] <= 0 && EnemyEmmiter.curentWave >= EnemyEmmiter.totalwaves)
                {
                    Game.instance.levelIsDone = true;
                }
        }
	}


    void ResetCounter()
    {
        totalEnemiesWere = 0;
        EventManager.RemoveListener("Day", ResetCounter);
    }
}
