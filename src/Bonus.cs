using UnityEngine;

/// <summary>
/// A pickup. duration is health points for health, seconds for the shield and the speed boost.
/// </summary>
public class Bonus : MonoBehaviour
{
    public BonusType bonusType;
    public int duration;

    bool taken;

    // The pool sends Start again when it hands the pickup out.
    void Start()
    {
        taken = false;
    }

    public void SetTaken()
    {
        if (taken) return;
        taken = true;
        ObjectPoolManager.DestroyPooled(gameObject);
    }
}
