/*
 * Picks and runs evasive movement for enemy AI in a Unity scene. A caller first rolls a skill
 * category with GetRandomEvasionSkillCategory, then draws a jump type for that tier and category
 * from the static table with GetRandomEvasionSkill, and can price it with GetEvasionActionCost or
 * read a category threshold. ExecuteJump then stops any running iTween on the object and returns a
 * coroutine for the chosen jump. Each jump works out a destination from the game bounds or from
 * random stage points, then tweens or teleports the object there, optionally waiting out the
 * travel time through nested coroutines on the AIProxy. Both static tables are filled once in the
 * static constructor and are only read afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class HelperSkillEvasion
{
	/// <summary>
	/// The six moves an evasion can produce; ExecuteJump maps each one to a coroutine, and
	/// JumpCostHashList holds a cost for each of them.
	/// </summary>
	public enum JumpType
	{
		ShortJump = 0,
		LongJump = 1,
		FullJump = 2,
		ZigZagJump = 3,
		TeleportJump = 4,
		OffScreenJump = 5
	}

	/// <summary>
	/// Evasion levels rolled by GetRandomEvasionSkillCategory. For each enemy tier, each level maps
	/// to a list of allowed jumps, and HighEvasion or SpecialEvasion may map to null, meaning that
	/// level is unavailable.
	/// </summary>
	public enum SkillCategory
	{
		LowEvasion = 0,
		HighEvasion = 1,
		SpecialEvasion = 2
	}

	/// <summary>
	/// Cumulative cut points for the category roll: a value below 0.5 gives LowEvasion, below 0.75
	/// gives HighEvasion, and the rest gives SpecialEvasion for elites.
	/// </summary>
	private const float BASE_LOW_SKILL_BASELINE = 0.5f;

	private const float BASE_HIGH_EVASION_BASELINE = 0.75f;

	private const float BASE_SPECIAL_SKILL_BASELINE = 1f;

	/// <summary>
	/// Fixed values returned by GetRandomEvasionThresshold, rising from the low category to the
	/// special one.
	/// </summary>
	private const float BASE_LOW_SKILL_THRESSHOLD = 0.15f;

	private const float BASE_HIGH_EVASION_THRESSHOLD = 0.25f;

	private const float BASE_SPECIAL_SKILL_THRESSHOLD = 0.35f;

	/// <summary>
	/// Largest horizontal and vertical offset of a ShortJump. PartialJump scales both by its
	/// distance ratio and draws each axis uniformly within plus or minus that amount.
	/// </summary>
	private const float BASE_SHORT_JUMP_H = 18f;

	private const float BASE_SHORT_JUMP_V = 20f;

	/// <summary>
	/// Travel-time range in seconds for partial jumps, before dividing by game speed; ZigZagJump
	/// reuses this range per segment.
	/// </summary>
	private const float BASE_SHORT_JUMP_MINTIME = 0.75f;

	private const float BASE_SHORT_JUMP_MAXTIME = 1.25f;

	/// <summary>
	/// Distance ratio that LongJump passes to PartialJump, which doubles the offset range to ±36
	/// horizontally and ±40 vertically.
	/// </summary>
	private const float BASE_MEDIUM_TO_SHORT_RATIO = 2f;

	/// <summary>
	/// Factors for the lower height bound: bosses use 0.5 and other enemies 0.8. PartialJump
	/// applies the factor to GameBounds.yMin, and the other jumps pass it to GetRandomStagePoint.
	/// </summary>
	private const float BASE_BOSS_JUMP_HEIGHT_LIMIT = 0.5f;

	private const float BASE_LONG_JUMP_HEIGHT_LIMIT = 0.8f;

	/// <summary>
	/// Travel-time range in seconds for FullJump, before dividing by game speed.
	/// </summary>
	private const float BASE_LONG_JUMP_MINTIME = 1f;

	private const float BASE_LONG_JUMP_MAXTIME = 2f;

	/// <summary>
	/// The zigzag segment count is floor(2 + level * 10/150); level 0 gives 2 and level 100 gives
	/// floor(8.67) = 8.
	/// </summary>
	private const float BASE_ZIGZAG = 2f;

	private const float BASE_ZIGZAG_PER_LEVEL = 10f / 150f;

	/// <summary>
	/// Extra seconds added for each zigzag segment, on top of the drawn per-segment time.
	/// </summary>
	private const float BASE_ZIGZAG_TRAVELTIME = 0.6f;

	/// <summary>
	/// Range for the tween time of each off-screen leg, before dividing by game speed.
	/// </summary>
	private const float BASE_OFFSCREEN_JUMP_MINTIME = 2f;

	private const float BASE_OFFSCREEN_JUMP_MAXTIME = 3f;

	/// <summary>
	/// Range of seconds the enemy stays off screen and inactive between leaving and returning.
	/// </summary>
	private const float BASE_OFFSCREEN_JUMP_WAIT_MINTIME = 3f;

	private const float BASE_OFFSCREEN_JUMP_WAIT_MAXTIME = 6f;

	/// <summary>
	/// How far beyond the left or right game bound the off-screen jump exits and re-enters.
	/// </summary>
	private const float BASE_OFFSCREEN_DISTANCE = 10f;

	/// <summary>
	/// Maps enemy tier to category to allowed jumps. Every tier from Category0 to Category53 has a
	/// non-null LowEvasion list, which is why the category fallback can stop at LowEvasion. Looking
	/// up a tier that was never added here throws KeyNotFoundException.
	/// </summary>
	private static Dictionary<AIProxy.EnemyTierType, Dictionary<SkillCategory, List<JumpType>>> JumpInfoHashList;

	/// <summary>
	/// Cost for each jump type, from 1 for ShortJump up to 2 for TeleportJump; every JumpType value
	/// has an entry.
	/// </summary>
	private static Dictionary<JumpType, float> JumpCostHashList;

	/// <summary>
	/// Runs once before the class is first used, so both tables are complete before any lookup.
	/// GetRandomEvasionSkillCategory reads a null entry as "category unavailable". Such entries
	/// must stay null rather than become empty lists, because an empty list would pass that check
	/// and then make GetRandomEvasionSkill index an empty list.
	/// </summary>
	static HelperSkillEvasion()
	{
		JumpInfoHashList = new Dictionary<AIProxy.EnemyTierType, Dictionary<SkillCategory, List<JumpType>>>();
		// Tiers Category0 through Category23 all use ShortJump as their low evasion. Tiers here
		// with a null HighEvasion entry send high rolls down to LowEvasion.
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category0, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{ SkillCategory.HighEvasion, null },
			{ SkillCategory.SpecialEvasion, null }
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category1, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{ SkillCategory.HighEvasion, null },
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.FullJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category2, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.FullJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category3, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{ SkillCategory.HighEvasion, null },
			{ SkillCategory.SpecialEvasion, null }
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category4, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{ SkillCategory.HighEvasion, null },
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.FullJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category5, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.FullJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category6, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{ SkillCategory.HighEvasion, null },
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.FullJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category7, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{ SkillCategory.HighEvasion, null },
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.FullJump }
			}
		});
		// First tier to offer ZigZagJump, here as a special evasion alongside FullJump.
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category8, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType>
				{
					JumpType.FullJump,
					JumpType.ZigZagJump
				}
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category9, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{ SkillCategory.HighEvasion, null },
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.FullJump }
			}
		});
		// OffScreenJump first appears here; from this tier on it is often paired with FullJump in
		// the special list.
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category10, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{ SkillCategory.HighEvasion, null },
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType>
				{
					JumpType.FullJump,
					JumpType.OffScreenJump
				}
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category11, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType>
				{
					JumpType.FullJump,
					JumpType.OffScreenJump,
					JumpType.ZigZagJump
				}
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category12, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{ SkillCategory.HighEvasion, null },
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.FullJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category13, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType>
				{
					JumpType.FullJump,
					JumpType.OffScreenJump
				}
			}
		});
		// ZigZagJump moves into the high-evasion list here, next to LongJump.
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category14, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType>
				{
					JumpType.LongJump,
					JumpType.ZigZagJump
				}
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType>
				{
					JumpType.FullJump,
					JumpType.OffScreenJump
				}
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category15, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{ SkillCategory.HighEvasion, null },
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.FullJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category16, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType>
				{
					JumpType.FullJump,
					JumpType.OffScreenJump
				}
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category17, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType>
				{
					JumpType.LongJump,
					JumpType.ZigZagJump
				}
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType>
				{
					JumpType.FullJump,
					JumpType.OffScreenJump
				}
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category18, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{ SkillCategory.HighEvasion, null },
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.FullJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category19, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType>
				{
					JumpType.FullJump,
					JumpType.OffScreenJump
				}
			}
		});
		// One of two tiers, with Category23, whose special list includes TeleportJump. It is the
		// only way GetRandomEvasionSkill can lead ExecuteJump into its teleport branch.
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category20, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType>
				{
					JumpType.LongJump,
					JumpType.ZigZagJump
				}
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType>
				{
					JumpType.FullJump,
					JumpType.OffScreenJump,
					JumpType.TeleportJump
				}
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category21, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{ SkillCategory.HighEvasion, null },
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.FullJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category22, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType>
				{
					JumpType.FullJump,
					JumpType.OffScreenJump
				}
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category23, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType>
				{
					JumpType.LongJump,
					JumpType.ZigZagJump
				}
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType>
				{
					JumpType.FullJump,
					JumpType.OffScreenJump,
					JumpType.TeleportJump
				}
			}
		});
		// Categories 24 through 38 share this layout: LongJump for low, FullJump for high and only
		// ZigZagJump for special. None of the lists is null, so the fallback never changes the
		// rolled category.
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category24, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.FullJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category25, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.FullJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category26, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.FullJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category27, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.FullJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category28, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.FullJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category29, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.FullJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category30, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.FullJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category31, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.FullJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category32, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.FullJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category33, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.FullJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category34, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.FullJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category35, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.FullJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category36, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.FullJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category37, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.FullJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category38, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.FullJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			}
		});
		// Categories 39 to 41 draw LongJump or FullJump at the low level and ZigZagJump for both
		// higher levels, so high and special rolls produce the same move.
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category39, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType>
				{
					JumpType.LongJump,
					JumpType.FullJump
				}
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category40, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType>
				{
					JumpType.LongJump,
					JumpType.FullJump
				}
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category41, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType>
				{
					JumpType.LongJump,
					JumpType.FullJump
				}
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			}
		});
		// Category42, Category45 and Category48 use ShortJump, LongJump and ZigZagJump across the
		// three levels.
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category42, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category43, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.FullJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category44, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.FullJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category45, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category46, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.FullJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category47, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.FullJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category48, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			}
		});
		// Categories 49 and 50 use LongJump for both low and high, so only a special roll changes
		// the move.
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category49, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category50, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.LongJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			}
		});
		// LowEvasion has two entries here, so GetRandomEvasionSkill picks ShortJump or LongJump
		// with equal chance.
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category51, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType>
				{
					JumpType.ShortJump,
					JumpType.LongJump
				}
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			}
		});
		// Categories 52 and 53 use ShortJump for both low and high evasion.
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category52, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			}
		});
		JumpInfoHashList.Add(AIProxy.EnemyTierType.Category53, new Dictionary<SkillCategory, List<JumpType>>
		{
			{
				SkillCategory.LowEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{
				SkillCategory.HighEvasion,
				new List<JumpType> { JumpType.ShortJump }
			},
			{
				SkillCategory.SpecialEvasion,
				new List<JumpType> { JumpType.ZigZagJump }
			}
		});
		// GetEvasionActionCost reads these values; FullJump and ZigZagJump share the same cost of
		// 1.5.
		JumpCostHashList = new Dictionary<JumpType, float>();
		JumpCostHashList.Add(JumpType.ShortJump, 1f);
		JumpCostHashList.Add(JumpType.LongJump, 1.25f);
		JumpCostHashList.Add(JumpType.FullJump, 1.5f);
		JumpCostHashList.Add(JumpType.ZigZagJump, 1.5f);
		JumpCostHashList.Add(JumpType.OffScreenJump, 1.75f);
		JumpCostHashList.Add(JumpType.TeleportJump, 2f);
	}

	/// <summary>
	/// This method is not an iterator, so iTween.Stop runs as soon as it is called. The movement
	/// inside the returned enumerator runs only when the caller enumerates it, for example with
	/// StartCoroutine. The level argument is used only to size a zigzag, and the teleport branch
	/// takes no wait flag.
	/// </summary>
	public static IEnumerator ExecuteJump(AIProxy ai, GameObject go, JumpType jump, int level, bool waitBeforeContinue)
	{
		// Cancels tweens already running on the object, so the new MoveTo does not compete with an
		// earlier move that is still in progress.
		iTween.Stop(go);
		switch (jump)
		{
		case JumpType.ShortJump:
			return ShortJump(ai, go, waitBeforeContinue);
		case JumpType.LongJump:
			return LongJump(ai, go, waitBeforeContinue);
		case JumpType.FullJump:
			return FullJump(ai, go, waitBeforeContinue);
		case JumpType.ZigZagJump:
			// For level 100 this is 2 + 100 * 10/150 = 8.67, which is floored to 8 zigzag
			// segments.
			return ZigZagJump(ai, go, waitBeforeContinue, Mathf.FloorToInt(BASE_ZIGZAG + BASE_ZIGZAG_PER_LEVEL * level));
		case JumpType.OffScreenJump:
			return OffScreenJump(ai, go, waitBeforeContinue);
		case JumpType.TeleportJump:
			return TeleportJump(ai, go);
		// Only values outside the enum's defined members reach this case, and they fall back to a
		// short jump.
		default:
			return ShortJump(ai, go, waitBeforeContinue);
		}
	}

	/// <summary>
	/// Non-elite enemies get LowEvasion or HighEvasion at 50% each; elites get 50% low, 25% high
	/// and 25% special. Two fallback checks then step an unavailable category down until a non-null
	/// list is found.
	/// </summary>
	public static SkillCategory GetRandomEvasionSkillCategory(bool isElite, AIProxy.EnemyTierType tierType)
	{
		SkillCategory skillCategory;
		// Unity's float Random.Range includes both ends, so a value of 1 is possible and lands in
		// the last branch.
		float value = Random.Range(0f, 1f);
		if (value < BASE_LOW_SKILL_BASELINE)
		{
			skillCategory = SkillCategory.LowEvasion;
		}
		else if (value < BASE_HIGH_EVASION_BASELINE)
		{
			skillCategory = SkillCategory.HighEvasion;
		}
		else
		{
			// Non-elites never roll SpecialEvasion here; their top quarter goes to HighEvasion
			// instead.
			skillCategory = ((!isElite) ? SkillCategory.HighEvasion : SkillCategory.SpecialEvasion);
		}
		// The special check must come before the high check, so a special roll on a tier with
		// neither list drops two steps. For example, an elite Category0 enemy rolling 0.9 gets
		// Special, then High, then Low.
		if (skillCategory == SkillCategory.SpecialEvasion && JumpInfoHashList[tierType][skillCategory] == null)
		{
			skillCategory = SkillCategory.HighEvasion;
		}
		// LowEvasion needs no check of its own, because every tier in the table has a non-null low
		// list.
		if (skillCategory == SkillCategory.HighEvasion && JumpInfoHashList[tierType][skillCategory] == null)
		{
			skillCategory = SkillCategory.LowEvasion;
		}
		return skillCategory;
	}

	/// <summary>
	/// The result is fixed for each category at 0.15, 0.25 or 0.35, with no random draw.
	/// </summary>
	public static float GetRandomEvasionThresshold(AIProxy.EnemyTierType tierType, SkillCategory skillCategory)
	{
		// Any category outside the three cases yields 0.
		float result = 0f;
		switch (skillCategory)
		{
		case SkillCategory.LowEvasion:
			result = BASE_LOW_SKILL_THRESSHOLD;
			break;
		case SkillCategory.HighEvasion:
			result = BASE_HIGH_EVASION_THRESSHOLD;
			break;
		case SkillCategory.SpecialEvasion:
			result = BASE_SPECIAL_SKILL_THRESSHOLD;
			break;
		}
		return result;
	}

	/// <summary>
	/// Expects a category returned by GetRandomEvasionSkillCategory for the same tier. Passing a
	/// category whose list is null, such as HighEvasion for Category0, throws on .Count.
	/// </summary>
	public static JumpType GetRandomEvasionSkill(AIProxy.EnemyTierType tierType, SkillCategory skillCategory)
	{
		// The integer overload of Random.Range excludes its upper bound, so each entry is picked
		// with equal chance and a one-entry list always returns its only jump.
		int index = Random.Range(0, JumpInfoHashList[tierType][skillCategory].Count);
		return JumpInfoHashList[tierType][skillCategory][index];
	}

	/// <summary>
	/// Throws KeyNotFoundException only for a value outside the six defined jump types.
	/// </summary>
	public static float GetEvasionActionCost(JumpType jump)
	{
		return JumpCostHashList[jump];
	}

	/// <summary>
	/// Shared body of ShortJump and LongJump. It offsets the current position by a random amount
	/// scaled by distanceRatio, clamps the result into the game bounds and tweens there. When
	/// waitBeforeContinue is false it never yields, so a single step starts the tween and finishes.
	/// </summary>
	private static IEnumerator PartialJump(AIProxy ai, GameObject go, bool waitBeforeContinue, float distanceRatio)
	{
		// Each axis is drawn independently and symmetrically about zero, so the jump is equally
		// likely to go either way.
		float horizontalDisplacement = Random.Range(-BASE_SHORT_JUMP_H * distanceRatio, BASE_SHORT_JUMP_H * distanceRatio);
		float verticalDisplacement = Random.Range(-BASE_SHORT_JUMP_V * distanceRatio, BASE_SHORT_JUMP_V * distanceRatio);
		// Dividing by gameSpeed shortens the jump when the game runs faster: a drawn 1 second at
		// speed 2 becomes 0.5.
		float travelTime = Random.Range(BASE_SHORT_JUMP_MINTIME, BASE_SHORT_JUMP_MAXTIME) / PanelData<DataStage>.i.gameSpeed;
		Transform goTransform = go.transform;
		// Bosses and other enemies get different lower bounds, by scaling GameBounds.yMin by 0.5
		// or 0.8.
		float yMin = ((!ai.IsBoss) ? (DataPlayer.i.GameBounds.yMin * BASE_LONG_JUMP_HEIGHT_LIMIT) : (DataPlayer.i.GameBounds.yMin * BASE_BOSS_JUMP_HEIGHT_LIMIT));
		// Clamping keeps the target inside the bounds. From x 10 with an offset of 15 and an xMax
		// of 20, the target x becomes 20. The z value is kept unchanged.
		Vector3 newPosition = new Vector3(Mathf.Clamp(goTransform.position.x + horizontalDisplacement, DataPlayer.i.GameBounds.xMin, DataPlayer.i.GameBounds.xMax), Mathf.Clamp(goTransform.position.y + verticalDisplacement, yMin, DataPlayer.i.GameBounds.yMax), goTransform.position.z);
		iTweenExtensions.MoveTo(go, newPosition, travelTime, 0f, EaseType.easeInOutQuad);
		if (waitBeforeContinue)
		{
			// Yielding the Coroutine returned by StartCoroutine makes Unity resume this coroutine
			// only after a wait as long as the tween.
			yield return ai.StartCoroutine(AIProxy.WaitForTime(travelTime));
			if (ai.myOwner.rigidbody != null)
			{
				// Puts the owner's rigidbody to sleep once the travel time has passed; this step
				// is skipped when the caller does not wait.
				ai.myOwner.rigidbody.Sleep();
			}
		}
	}

	/// <summary>
	/// Uses a distance ratio of 1, giving offsets of up to ±18 horizontally and ±20 vertically.
	/// </summary>
	public static IEnumerator ShortJump(AIProxy ai, GameObject go, bool waitBeforeContinue)
	{
		return PartialJump(ai, go, waitBeforeContinue, 1f);
	}

	/// <summary>
	/// This method is not an iterator and only returns PartialJump's enumerator, so no random
	/// values are drawn until that enumerator runs.
	/// </summary>
	public static IEnumerator LongJump(AIProxy ai, GameObject go, bool waitBeforeContinue)
	{
		return PartialJump(ai, go, waitBeforeContinue, BASE_MEDIUM_TO_SHORT_RATIO);
	}

	/// <summary>
	/// Unlike the partial jumps, the travel time of 1 to 2 seconds divided by game speed is drawn
	/// at call time, because this overload is a plain method rather than an iterator.
	/// </summary>
	public static IEnumerator FullJump(AIProxy ai, GameObject go, bool waitBeforeContinue)
	{
		return FullJump(ai, go, Random.Range(BASE_LONG_JUMP_MINTIME, BASE_LONG_JUMP_MAXTIME) / PanelData<DataStage>.i.gameSpeed, waitBeforeContinue);
	}

	/// <summary>
	/// Moves to a random point from GetRandomStagePoint, not to an offset from the current
	/// position, using the same boss or non-boss height factor as the other jumps.
	/// </summary>
	public static IEnumerator FullJump(AIProxy ai, GameObject go, float travelTime, bool waitBeforeContinue)
	{
		float heightLimit = ((!ai.IsBoss) ? BASE_LONG_JUMP_HEIGHT_LIMIT : BASE_BOSS_JUMP_HEIGHT_LIMIT);
		Vector3 newPosition = PanelData<DataStage>.i.GetRandomStagePoint(heightLimit);
		iTweenExtensions.MoveTo(go, newPosition, travelTime, 0f, EaseType.easeInOutQuad);
		if (waitBeforeContinue)
		{
			yield return ai.StartCoroutine(AIProxy.WaitForTime(travelTime));
		}
	}

	/// <summary>
	/// Draws one per-segment time, multiplies it by jumpCount, then adds 0.6 seconds per segment.
	/// With 3 segments and a draw of 1 second, the whole path takes 3 + 1.8 = 4.8 seconds.
	/// </summary>
	public static IEnumerator ZigZagJump(AIProxy ai, GameObject go, bool waitBeforeContinue, int jumpCount)
	{
		float travelTime = Random.Range(BASE_SHORT_JUMP_MINTIME, BASE_SHORT_JUMP_MAXTIME) * jumpCount;
		travelTime += BASE_ZIGZAG_TRAVELTIME * jumpCount;
		// Each entry is an independent random stage point, and the whole array is passed as one
		// path to a single MoveTo covering the total travel time.
		Vector3[] path = new Vector3[jumpCount];
		for (int segment = 0; segment < jumpCount; segment++)
		{
			// The limit is the same on every pass: 0.5 for bosses and 0.8 for other enemies.
			float heightLimit = ((!ai.IsBoss) ? BASE_LONG_JUMP_HEIGHT_LIMIT : BASE_BOSS_JUMP_HEIGHT_LIMIT);
			path[segment] = PanelData<DataStage>.i.GetRandomStagePoint(heightLimit);
		}
		iTweenExtensions.MoveTo(go, path, travelTime, 0f, EaseType.easeInOutQuad);
		if (waitBeforeContinue)
		{
			yield return ai.StartCoroutine(AIProxy.WaitForTime(travelTime));
		}
	}

	/// <summary>
	/// Moves instantly with no tween. It plays EnemyTeleportStart at the old position and EnemyTeleportEnd at the
	/// new one, and captures the old position before the move so the first effect appears where the
	/// enemy left. A failed cast of either effect leaves it null and throws on Reset.
	/// </summary>
	public static IEnumerator TeleportJump(GameObject go, Vector3 position)
	{
		EffectOneShoot effect = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.EnemyTeleportStart) as EffectOneShoot;
		effect.Reset(go.transform.position);
		go.transform.position = position;
		effect = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.EnemyTeleportEnd) as EffectOneShoot;
		effect.Reset(position);
		// The yield break makes this method an iterator, so nothing happens until its first step;
		// that step does all the work and then ends.
		yield break;
	}

	/// <summary>
	/// Teleports to a random stage point, with the same boss/non-boss height limit as the other jumps.
	/// </summary>
	public static IEnumerator TeleportJump(AIProxy ai, GameObject go)
	{
		float heightLimit = ((!ai.IsBoss) ? BASE_LONG_JUMP_HEIGHT_LIMIT : BASE_BOSS_JUMP_HEIGHT_LIMIT);
		// The destination is picked at call time, because this overload is not an iterator, but
		// the move itself waits until the returned enumerator runs.
		Vector3 position = PanelData<DataStage>.i.GetRandomStagePoint(heightLimit);
		return TeleportJump(go, position);
	}

	/// <summary>
	/// Moves out past one side of the game bounds, marks the enemy inactive while it is off screen,
	/// then places it past the opposite side and tweens it to a random stage point. The exit leg
	/// and the off-screen pause are always waited out; waitBeforeContinue only controls the wait
	/// for the return leg. The object must carry an EnemyManager, since ImActive is set on it.
	/// </summary>
	public static IEnumerator OffScreenJump(AIProxy ai, GameObject go, bool waitBeforeContinue)
	{
		// Only the sign matters: a positive value exits past xMax and returns from xMin, while
		// zero or a negative value does the reverse.
		float hDirection = Random.Range(-1f, 1f);
		float travelTime = Random.Range(BASE_OFFSCREEN_JUMP_MINTIME, BASE_OFFSCREEN_JUMP_MAXTIME) / PanelData<DataStage>.i.gameSpeed;
		// The off-screen pause lasts 3 to 6 seconds.
		float waitTime = Random.Range(BASE_OFFSCREEN_JUMP_WAIT_MINTIME, BASE_OFFSCREEN_JUMP_WAIT_MAXTIME);
		float heightLimit = ((!ai.IsBoss) ? BASE_LONG_JUMP_HEIGHT_LIMIT : BASE_BOSS_JUMP_HEIGHT_LIMIT);
		Vector3 newPosition = PanelData<DataStage>.i.GetRandomStagePoint(heightLimit);
		// The exit point keeps the current y and z, and the entry point keeps the destination's y
		// and z; only x is moved off screen below.
		Vector3 firstPoint = go.transform.position;
		Vector3 secondPoint = newPosition;
		EnemyManager eItem = go.GetComponent<EnemyManager>();
		if (hDirection > 0f)
		{
			// With bounds from -50 to 50, the enemy exits at x 60 and re-enters at x -60 before
			// tweening to newPosition.
			firstPoint.x = DataPlayer.i.GameBounds.xMax + BASE_OFFSCREEN_DISTANCE;
			secondPoint.x = DataPlayer.i.GameBounds.xMin - BASE_OFFSCREEN_DISTANCE;
		}
		else
		{
			firstPoint.x = DataPlayer.i.GameBounds.xMin - BASE_OFFSCREEN_DISTANCE;
			secondPoint.x = DataPlayer.i.GameBounds.xMax + BASE_OFFSCREEN_DISTANCE;
		}
		// easeInQuad speeds up as the enemy leaves, while the return leg uses easeOutQuad to slow
		// down into its destination.
		iTweenExtensions.MoveTo(go, firstPoint, travelTime, 0f, EaseType.easeInQuad);
		yield return ai.StartCoroutine(AIProxy.WaitForTime(travelTime));
		// The enemy is deactivated only after the exit tween time has passed, so it stays active
		// while it is still moving out.
		eItem.ImActive = false;
		yield return ai.StartCoroutine(AIProxy.WaitForTime(waitTime));
		// Snaps to the opposite side with no tween, during the inactive period, while the enemy is
		// beyond the bounds.
		go.transform.position = secondPoint;
		iTweenExtensions.MoveTo(go, newPosition, travelTime, 0f, EaseType.easeOutQuad);
		// The enemy is reactivated as soon as the return tween starts, not after it finishes.
		eItem.ImActive = true;
		if (waitBeforeContinue)
		{
			yield return ai.StartCoroutine(AIProxy.WaitForTime(travelTime));
		}
	}
}
