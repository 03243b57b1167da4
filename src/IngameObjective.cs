/*
 * Chooses between a single-mission display and a composite display from the number of missions it
 * was given, and forwards animation, color and update calls to whichever one is current.
 * SetMissions has to run before any other method. The current display is read from the stored
 * mission array, which starts as null.
 */
using UnityEngine;

public class IngameObjective : MonoBehaviour
{
    [SerializeField]
    private SingleObjectiveRepresentation singleObjective;

    [SerializeField]
    private CompositeObjectiveRepresentation doubleObjective;

    [SerializeField]
    private UILabel objectiveHeader;

    private Mission[] missions = null;
    
    /// <summary>
    /// More than one mission selects the composite display; any other count selects the single
    /// display.
    /// </summary>
    private IObjectiveRepresentation CurrentRepresentation
    {
        get
        {
            if (this.missions.Length > 1)
            {
                return doubleObjective;
            }
            else
            {
                return singleObjective;
            }
        }
    }
    
    public void PlayLabelAnimation()
    {
        this.CurrentRepresentation.PlayLabelAnimation();
    }

    public void SetColor(Color color)
    {
        if (objectiveHeader != null)
        {
            // The header tint is capped per channel so it never goes past a fixed color, while
            // alpha passes through unchanged. For example, pure white (1, 1, 1) becomes 157/255,
            // 239/255, 227/255.
            this.objectiveHeader.color = new Color(Mathf.Clamp(color.r, 0, 157f / 255f),
                                                   Mathf.Clamp(color.g, 0, 239f / 255f),
                                                   Mathf.Clamp(color.b, 0, 227f / 255f),
                                                   color.a);
        }
        
        this.CurrentRepresentation.SetColor(color);
    }
    
    public void SetMissions(params Mission[] missions)
    {
        this.missions = missions;
        
        bool single = missions.Length == 1;
        
        this.singleObjective.gameObject.SetActive(single);
        
        // The composite display may be left unassigned for widgets that only ever show one
        // mission, so it is toggled only when present.
        if (this.doubleObjective != null)
        {
            this.doubleObjective.gameObject.SetActive(!single);    
        }
        
        this.CurrentRepresentation.SetMissions(missions);
    }

    public void UpdateMissions()
    {
        this.CurrentRepresentation.UpdateMissions();
    }
}
