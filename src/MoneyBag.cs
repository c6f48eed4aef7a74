using UnityEngine;
using System.Collections;

/// <summary>
/// A money bag the player carries. Dropped bags fly back to the ground and cannot be picked up
/// for a moment; bags thrown to the base stay there.
/// </summary>
public class MoneyBag : MonoBehaviour
{
    // Seconds a dropped bag refuses to be picked up.
    const float refuseSeconds = 1f;
    // Seconds a drop or a throw takes, and the height of its arc.
    const float flyTime = 0.4f;
    const float flyHeight = 1f;

    public Transform bag;
    public Transform shadow;
    public bool isBusy;
    public bool isInBase;
    public bool isDroped;
    public bool isInGame;
    public bool fromPlayer;

    public void PickUp(Transform bag, Transform hand)
    {
        StopAllCoroutines();
        isDroped = false;
        bag.position = hand.position;
        bag.rotation = hand.rotation;
    }

    public void WasDroped(Vector3 direction, float distance)
    {
        bag.parent = null;
        StopAllCoroutines();
        StartCoroutine(Drop(bag.position, direction, distance));
    }

    public void DropedToTruck(Vector3 from, Vector3 direction, float distance)
    {
        bag.parent = null;
        // In base from the throw on, so it cannot be caught in the air.
        isInBase = true;
        StopAllCoroutines();
        StartCoroutine(Fly(from, direction, distance));
    }

    IEnumerator Drop(Vector3 from, Vector3 direction, float distance)
    {
        isDroped = true;
        yield return StartCoroutine(Fly(from, direction, distance));
        yield return new WaitForSeconds(refuseSeconds);
        isDroped = false;
    }

    /// <summary>
    /// Moves the bag along direction by distance in an arc and lands it on the ground (y 0).
    /// </summary>
    IEnumerator Fly(Vector3 from, Vector3 direction, float distance)
    {
        direction.y = 0;
        direction.Normalize();
        Vector3 to = from + direction * distance;
        to.y = 0;
        for (float t = 0; t < flyTime; t += Time.deltaTime)
        {
            float k = t / flyTime;
            bag.position = from + (to - from) * k + Vector3.up * (4 * flyHeight * k * (1 - k));
            yield return null;
        }
        bag.position = to;
        if (shadow) shadow.gameObject.SetActive(true);
    }
}
