/*
 * Places one star per score target along a progress bar and fills or empties the stars against the
 * player's score. Start sets the bar's top value to the larger of the summed main mission amounts
 * and the highest star target, bends each target's share of it with a tangent curve, and lerps
 * between two corners of the bar widget to get each star's x. Stars come from child transforms in
 * order and pair by index with StarTargets, so child order must follow target order. UpdateStars
 * reads StarTargets at every star index, so the level needs at least as many targets as child
 * stars.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Runs the star bar gameplay component.
/// Has a star for each score target, and a progress bar showing between the stars.
/// Manages interactions with the Stars themselves, scores, etc.
/// </summary>
public class StarBar : MonoBehaviour
{
    /// <summary>
    /// List of each star in the bar.
    /// </summary>
    [SerializeField]
    private List<Star> stars;

    private int barMaxValue;

    /// <summary>
    /// General UI progress bar.
    /// </summary>
    [SerializeField]
    private UIProgressBar scoreBar;

    [SerializeField]
    private UILabel header;

    [SerializeField]
    private UILabel score;

    [SerializeField]
    private UISprite background;

    private void Awake()
    {
        // Whatever the inspector held is replaced; Start refills the list from the children, so a
        // SetColor call before Start tints no stars.
        stars = new List<Star>(3);

        if (!scoreBar)
        {
            scoreBar = transform.parent.GetComponent<UIProgressBar>();
        }
    }

    public void SetColor(Color color)
    {
        header.color = color;
        score.color = color;

        foreach (var star in stars)
        {
            star.SetColor(color);
        }

        scoreBar.backgroundWidget.color = color;
        scoreBar.foregroundWidget.color = color;

        background.color = color;
    }

    /// <summary>
    /// Setup stars.
    /// </summary>
    private void Start()
    {
        //Get some values to calculate from

        // 1) The last mission that counts toward the "Main" score
        int highestMissionTotalAmount = 0;

        foreach (Mission mission in GamePlay.CurrentLevelData.GetMainMissions())
        {
            highestMissionTotalAmount += mission.Amount; //Final Mission Amount
        }

        // 2) The last score target defined for star targets
        int starTargetMax = GamePlay.CurrentLevelData.StarTargets.Count > 0 ? GamePlay.CurrentLevelData.StarTargets.Max() : 0;

        // Decide which of the two to use, get the highest value of the two options
        barMaxValue = Mathf.Max(highestMissionTotalAmount, starTargetMax);

        List<float> xPositionRatios = new List<float>();
        List<int> starTargetDefinitions = GamePlay.CurrentLevelData.StarTargets;

        // Use Arc Tan as to better simulate real progress (non linear)
        const float alpha = 0.97f;
        // With alpha 0.97, tan(t * atan(0.97)) maps the highest target to 0.97 rather than 1, and
        // lower targets sit left of a straight line: a target at half the maximum gives 0.5 *
        // 0.770 = 0.385, and tan(0.385) is about 0.40.
        float arcTanGrowth = Mathf.Atan(alpha);

        // Calculate each 0-1 ratio based on the star target definitions, use the highest target as the 1.
        foreach (int cur in starTargetDefinitions)
        {
            // InverseLerp clamps to 0..1 and returns 0 when barMaxValue is 0, so a level with no
            // positive targets or mission amounts puts every star at the bar's start.
            var percent = Mathf.InverseLerp(0, barMaxValue, cur);
            percent = Mathf.Tan(percent * arcTanGrowth);
            xPositionRatios.Add(percent);
        }

        // Get the local coordinates of the Star Bar progress bar
        Vector3[] localCorners = scoreBar.GetComponent<UIWidget>().localCorners;

        List<Vector3> xPositions = new List<Vector3>();

        // Cache the stars
        foreach (Transform starTransform in transform)
        {
            Star s = starTransform.GetComponent<Star>();
            stars.Add(s);
        }

        // Calculate the star X local positions locally from ratios.
        foreach (float ratio in xPositionRatios)
        {
            xPositions.Add(Vector3.Lerp(localCorners[0], localCorners[3], ratio));
        }

        // Apply the star bar star XPositions
        for (int i = 0; i < stars.Count && i < xPositions.Count; i++)
        {
            stars[i].transform.SetLocalX(xPositions[i].x);
        }

        // Star targets must be setup to use this
        if (GamePlay.CurrentLevelData.StarTargets.Count > 0)
        {
            UpdateStars();
        }
        else
        {
            Debug.Log("No star score targets defined for this level!");
        }
    }

    /// <summary>
    /// Update state of stars based on player's score.
    /// </summary>
    public void UpdateStars()
    {
        // Go through scores and check player's score against them
        for (int i = 0; i < stars.Count; i++)
        {
            // The score is the Amount of the player's Score mission, which is the same value for
            // every star within one call.
            int playerScore = MissionManager.GetPlayerMission(MissionType.Score).Amount;

            // Meets/beats the target for this star
            if (playerScore >= GamePlay.CurrentLevelData.StarTargets[i])
            {
                if (stars[i].Fill()) // Star wasn't filled
                {
                    // Plays only when Fill reports a change, so a star that is already full stays
                    // silent; the star's index goes in as speedRatio, so the first star passes 0.
                    Singleton<SoundManager>.Instance.Play(AudioType.StarScore, speedRatio: i);
                }
            }
            else
            {
                // Falling below a target empties the star again, so a lower score shows on the
                // bar.
                stars[i].Empty();
            }
        }
    }
}
