/// <summary>
/// Tutorial milestones in TutorialStep's numbering.
/// </summary>
public enum TutorialStepEnum
{
    /// <summary>
    /// Reward tasks open once the reward-screen step (tearmSet_23) is passed.
    /// </summary>
    REWARD_TASK_OPEN = (int)TutorialStep.tearmSet_24
}
