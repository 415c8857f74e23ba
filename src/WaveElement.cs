/// <summary>
/// One scheduled enemy spawn: delay, type and side of entry.
/// </summary>
public class WaveElement
{
    public WaveElement(float delay, EnemyType enemyType, bool fromRightSide)
    {
        Delay = delay;
        EnemyType = enemyType;
        FromRightSide = fromRightSide;
    }

    public float Delay { get; private set; }
    public EnemyType EnemyType { get; private set; }
    public bool FromRightSide { get; private set; }
}

/// <summary>
/// One value per enemy class that a wave can spawn.
/// </summary>
public enum EnemyType { Fighter, FinalDemon }
