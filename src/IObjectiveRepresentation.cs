/*
 * Objective display contract: take missions and a color, refresh them, and animate the label.
 */
using UnityEngine;

public interface IObjectiveRepresentation
{
    void PlayLabelAnimation();

    void SetColor(Color color);

    void SetMissions(params Mission[] missions);

    void UpdateMissions();
}
