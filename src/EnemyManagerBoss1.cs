/*
 * Adds nothing to EnemyManager, so the first boss runs entirely on the base behaviour.
 */
using UnityEngine;

public class EnemyManagerBoss1 : EnemyManager
{
}
