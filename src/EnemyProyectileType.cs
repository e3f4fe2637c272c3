/// <summary>
/// What an item of the enemy bullet and bonus pools is. Each pooled EnemyStraightBullet (and its
/// subclasses) carries one in EnemyItem; DataPlayer and DataCache switch on it to tell hostile
/// bullets from pickups.
/// </summary>
/// <remarks>
/// The values are not pool indices: the pools are indexed by DataCache.EnemyBulletType and
/// DataCache.BonusType, and no code casts this enum to an int, so the members simply follow each
/// other from 0.
/// </remarks>
public enum EnemyProyectileType
{
	// Hostile bullets: they damage the player.
	StraightBullet,
	CurvedBullet,

	// Pickups: money.
	Coin,
	EliteCoin,
	BossCoin,

	// Pickups: bonuses handed to EntityData.AddBonus.
	WeaponLevelBonus,
	CriticalChanceBonus,
	HullRecoveryBonus,
	EnergyChargeBonus,
	CooldownBonus,
	FullPowerup
}
