/*
 * Removes this pooled object at start unless the game mode matches.
 */
using UnityEngine;

public class AutoModeDestroyer : MonoBehaviour {
    public GameMode mode;
	
	void Start () {
        if (mode != Game.gameMode)
            ObjectPoolManager.DestroyPooled(gameObject);
	}
}
