/*
 * Weapon subclass with empty Start and Update. Because Unity calls this class's Start,
 * Weapon.Start does not run for it, and the aim, ammo HUD and bullet damage setup there are
 * skipped.
 */
using UnityEngine;

public class RocketLauncher : Weapon
{
	void Start ()
	{
	
	}

	void Update ()
	{
	
	}
}
