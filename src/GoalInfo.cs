/// <summary>The savings goal of the money box.</summary>
public class GoalInfo
{
    /// <summary>The amount aimed at; 0 when no goal is set.</summary>
    public int goalValue;
    public string content = "";
    /// <summary>1 once the goal is reached.</summary>
    public int status;
}
