using UnityEngine;

/// <summary>
/// The run's kills, money and score, read by MainGame for the end screens.
/// </summary>
public class ScoreManagement : MonoBehaviour {

    public int killed;
    public int Money;
    public int currentScore;
}
