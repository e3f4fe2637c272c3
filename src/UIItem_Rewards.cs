using UnityEngine;

/// <summary>
/// Fills one reward line from a RewardStatus and plays its animation.
/// </summary>
public class UIItem_Rewards: MonoBehaviour
{
    private const string KEY_REWARD_PERFECT = "REWARD_PERFECT";
    public tk2dTextMesh Label, Value, Multiplier, Perfect;

    public UnityEngine.Animation AnimManager;

    public void SetStatus(DataRewards.RewardStatus Status)
    {
        Label.text = Status.Label;
        Value.text = Status.Value.ToString("N0");

        AnimManager.Play();

        // The multiplier label reads, for example, x3 and is hidden when the multiplier is 1.
        Multiplier.text = "x" + Status.Multiplier;
        Multiplier.gameObject.SetActiveRecursively(Status.Multiplier != 1);

        Perfect.gameObject.SetActiveRecursively(Status.HasStar);
        Perfect.text = Localization.instance.Get(KEY_REWARD_PERFECT);
    }
}
