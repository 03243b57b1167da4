/*
 * Fans every objective call out to an array of single representations assigned in the inspector,
 * so that several missions can show side by side behind the same interface as one. Missions are
 * matched to representations by index.
 */
using UnityEngine;

/// <summary>
/// Panel to display a composite objective type.
/// </summary>
public class CompositeObjectiveRepresentation : MonoBehaviour, IObjectiveRepresentation
{
    [SerializeField] SingleObjectiveRepresentation[] representations;

    public void PlayLabelAnimation()
    {
        foreach (SingleObjectiveRepresentation rep in representations)
        {
            rep.PlayLabelAnimation();
        }
    }

    public void SetColor(Color color)
    {
        foreach (SingleObjectiveRepresentation rep in representations)
        {
            rep.SetColor(color);
        }
    }

    public void SetMissions(params Mission[] missions)
    {
        // When there are more missions than representations, an error is logged and the extra
        // missions are skipped. Representations with no matching mission keep whatever they showed
        // before.
        if (missions.Length > this.representations.Length)
        {
            Debug.LogError("Not enough representations for the provided missions: " + this.representations.Length + " representations for " + missions.Length + " missions");
        }
        
        for (int i = 0; i < missions.Length && i < this.representations.Length; i++)
        {
            this.representations[i].SetMissions(missions[i]);
        }
    }

    public void UpdateMissions()
    {
        foreach (SingleObjectiveRepresentation rep in representations)
        {
            rep.UpdateMissions();
        }
    }
}
