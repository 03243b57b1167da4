/*
 * Runs the map's per-frame behaviour. Start builds a lookup from five MapAnimationType values to
 * the serialized dialogue stickers, and AddCharacterAnimation copies entries from it into an
 * active set. Each Update then refreshes the active stickers that are visible and keeps the map's
 * background edges on screen, first with ActualMap.ClampScrollView and then with the scroll view's
 * own constraint. It also moves or rotates every MapLayer found under the map, so Start must run
 * before the first Update.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActualMapAnimator : MonoBehaviour
{
    #region Private variables
    [SerializeField] private DialogueSticker[] characterDialogues;

    [SerializeField] private UIScrollView scrollview;
    [SerializeField] private MapLoad mapLoad;
    /// <summary>
    /// Holds every known character sticker keyed by level, while characterAnimations holds only the
    /// ones enabled for per-frame updates.
    /// </summary>
    private Dictionary<int, DialogueSticker> characterAnimationsReference;
    private Dictionary<int, DialogueSticker> characterAnimations;
    private List<MapLayer> layers;
    private ActualMap map;

    private Camera mainCamera;
    private Vector3 positionTopPivot;
    private Vector3 positionBottomPivot;
    #endregion

    #region Private methods
    private void Initialize()
    {
        map = Singleton<MapSceneController>.Instance.Map;

        // setup layers
        layers = new List<MapLayer>();
        layers.AddRange(map.transform.GetComponentsInChildren<MapLayer>(true));
    }

    private void Start()
    {
        Initialize();

        mainCamera = Camera.main;
        characterAnimationsReference = new Dictionary<int, DialogueSticker>();
        characterAnimations = new Dictionary<int, DialogueSticker>();
        // characterDialogues needs at least five entries in this order, and each key is the enum's
        // integer value used as a level number.
        characterAnimationsReference.Add((int)MapAnimationType.Ollie, characterDialogues[0]);
        characterAnimationsReference.Add((int)MapAnimationType.Hippos, characterDialogues[1]);
        characterAnimationsReference.Add((int)MapAnimationType.Fang, characterDialogues[2]);
        characterAnimationsReference.Add((int)MapAnimationType.BabyBuddy, characterDialogues[3]);
        characterAnimationsReference.Add((int)MapAnimationType.Bear, characterDialogues[4]);
    }

    public void AddCharacterAnimation(int level)
    {
        // ActualMap.LaunchMapAnimations passes button.Level - 1, so adding one restores the level:
        // button level 5 arrives as 4 and looks up key 5.
        level = level + 1;
        if (characterAnimationsReference.ContainsKey(level))
        {
            // Skipping existing keys keeps repeated calls from throwing in Dictionary.Add.
            if (characterAnimations.ContainsKey(level))
                return;
            DialogueSticker sticker;
            characterAnimationsReference.TryGetValue(level, out sticker);
            characterAnimations.Add(level, sticker);
        }
    }

    private void RestrictWithInBounds()
    {
        if (scrollview.panel == null || !scrollview.enabled)
            return;

        Bounds b = scrollview.bounds;
        Vector3 constraintOffset = scrollview.panel.CalculateConstrainOffset(b.min, b.max);
        scrollview.MoveRelative(constraintOffset);
        // Momentum is zeroed so that the scroll does not drift back out of bounds.
        scrollview.currentMomentum = Vector3.zero;
    }

    private void Update()
    {
        foreach (KeyValuePair<int, DialogueSticker> obj in characterAnimations)
        {
            if (obj.Value.gameObject.activeInHierarchy)
            {
                obj.Value.SetAnimationState();
            }
        }

        map.ClampScrollView();

        positionBottomPivot = mainCamera.WorldToViewportPoint(map.BottomPivot.position);
        positionTopPivot = mainCamera.WorldToViewportPoint(map.TopPivot.position);

        // A small tolerance past 0 and 1 catches a pivot that sits exactly on the screen edge.
        if (positionBottomPivot.y > -0.001f || positionTopPivot.y < 1.001f)
        {
            RestrictWithInBounds();
        }

        for (int i = 0; i < layers.Count; i++)
        {
            if (layers[i].EnableRotation && layers[i].CustomRotation)
            {
                layers[i].CustomRotate();
            }
            else
            {
                layers[i].MoveVertically(layers[i].transform);
            }
        }
    }
    #endregion
}
