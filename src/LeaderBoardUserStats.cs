/*
 * Writes a row's name, place and score into labels. The place label is optional and skipped when
 * it is not assigned.
 */
using UnityEngine;

public class LeaderBoardUserStats : MonoBehaviour
{
    [SerializeField]
    private UILabel nameLabel;

    [SerializeField]
    private UILabel placeLabel;

    [SerializeField]
    private UILabel scoreLabel;

    public void SetEmpty()
    {
        nameLabel.text = string.Empty;
        if (placeLabel != null)
            placeLabel.text = string.Empty;
        scoreLabel.text = string.Empty;
    }

    public void SetStat(string name, int place, int score)
    {
        nameLabel.text = name;
        if (placeLabel != null)
            placeLabel.text = place.ToString("N0");
        // "N0" gives whole numbers with culture group separators, e.g. 12345 becomes "12,345"
        // under en-US.
        scoreLabel.text = score.ToString("N0");
    }
}
