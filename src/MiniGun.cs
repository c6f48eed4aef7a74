/*
 * TommyGun with nothing added; it fires through the inherited burst and auto-aim logic.
 */
using UnityEngine;

public class MiniGun : TommyGun
{

}
