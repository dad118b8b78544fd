using UnityEngine;

/// <summary>
/// The spawn odds of one enemy kind. Every miss raises its pick chance, a pick resets it.
/// </summary>
public class EnemySpawnData
{
    public string enemyID;
    int introductionWave;
    float pickChance;
    WaveValues waveValues;

    public EnemySpawnData(SpawnData_Enemy data, WaveValues values)
    {
        enemyID = data.enemyID;
        introductionWave = data.introductionWave;
        waveValues = values;
        Reset();
    }

    public bool canSpawn(int waveID)
    {
        return waveID >= introductionWave;
    }

    /// <summary>
    /// The chance is in percent.
    /// </summary>
    public bool AttemptPick(int waveID)
    {
        return canSpawn(waveID) && Random.Range(0f, 100f) < pickChance;
    }

    public void Increment()
    {
        pickChance += waveValues.enemySpawnData_pickChance_Increment;
    }

    public void Reset()
    {
        pickChance = waveValues.enemySpawnData_pickChance_Start;
    }
}
