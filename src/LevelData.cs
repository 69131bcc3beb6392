/*
 * Serializable per-level row in LevelDataFile: the experience needed to leave the level, plus four
 * enemy multipliers.
 */
using UnityEngine;

[System.Serializable]
public class LevelData
{
    public float experienceNeededForNextLevel;

    public float enemyHealthAddedMultiplier;
    public float enemyShieldAddedMultiplier;

    public float enemyDamageAddedMultiplier;
    public float enemyAwardAddedMultiplier;
}
