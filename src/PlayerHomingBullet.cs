using UnityEngine;

/// <summary>
/// A pooled homing shot of the player. HelperLaser.MakeDeferedCounter flies it along its curve,
/// applies its hit, shows myTrail while it flies and kills it two seconds after impact; the item
/// itself only carries the trail.
/// </summary>
public class PlayerHomingBullet : SwarmItem
{
	public GameObject myTrail;
}
