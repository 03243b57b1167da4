/*
 * Sets the level background texture from a list of resource names, one per block of ten levels,
 * and can cycle to the next background.
 */
using System.Collections.Generic;
using UnityEngine;

public class Background : MonoBehaviour
{
    [SerializeField] private List<string> backgrounds;

    private int currentBackgroundIndex;
    private UITexture background;
    private UIWidget playAreaWidget;

    private void Awake()
    {
        this.background = this.GetComponent<UITexture>();
    }

    private void CenterPlayArea()
    {
    }

    private void Start()
    {
        this.playAreaWidget = Singleton<MainSceneController>.Instance.IngameObjectivePanel.PlayAreaSprite;
        this.background.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
        int level = Singleton<GamePlay>.Instance.CurrentLevel;
        // Levels 1 to 10 use index 0 and level 23 uses index 2; levels past the end of the list
        // keep the last entry.
        this.currentBackgroundIndex = Mathf.Clamp((level - 1) / 10, 0, this.backgrounds.Count - 1);
        this.background.mainTexture = Resources.Load("Backgrounds/" + this.backgrounds[this.currentBackgroundIndex]) as Texture;
    }

    public void CycleBackground()
    {
        // Wraps to the first background after the last one.
        this.currentBackgroundIndex = this.currentBackgroundIndex < this.backgrounds.Count - 1 ? this.currentBackgroundIndex + 1 : 0;
        this.background.mainTexture = Resources.Load("Backgrounds/" + this.backgrounds[this.currentBackgroundIndex]) as Texture;
        this.background.color = Color.black;
    }

    /// <summary>
    /// Returns the play area's world width, measured from corner 0 to corner 3 of NGUI's widget
    /// corners (bottom-left and bottom-right).
    /// </summary>
    private float GetDimensions()
    {
        int count = 0;
        float[] bounds = new float[2];

        foreach (Vector3 corner in this.playAreaWidget.worldCorners)
        {
            if (count == 0)
            {
                bounds[0] = corner.x;
            }

            if (count == 3)
            {
                bounds[1] = corner.x;
            }

            count++;
        }

        return bounds[1] - bounds[0];
    }
}
