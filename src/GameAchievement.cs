/// <summary>
/// Holds an achievement id and its step count. GetProgress turns steps into a percentage: 3 of 12
/// gives 25.
/// </summary>
public class GameAchievement
{
    public GameAchievement(string id, int totalSteps)
    {
        Id = id;
        TotalSteps = totalSteps;
    }

    public string Id { get; private set; }

    public int TotalSteps { get; private set; }

    public float GetProgress(int steps)
    {
        return steps * 100f / TotalSteps;
    }
}
