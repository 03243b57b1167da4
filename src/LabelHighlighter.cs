/*
 * Colors a localized label and recolors a second localized phrase inside it, refreshing on each
 * localization and on each re-enable after Start.
 */
using UnityEngine;

public class LabelHighlighter : MonoBehaviour
{

    [SerializeField]
    private UILabel label;
    [SerializeField]
    [LocalizationKeyAttribute]
    private string textKey;
    [SerializeField]
    private Color textColor;
    [LocalizationKeyAttribute]
    [SerializeField]
    private string highlightKey;
    [SerializeField]
    private Color highlightColor;

    private string labelText;
    private string highlightText;

    private bool started;

    private void HighlightLabel()
    {
        // Builds NGUI color markup. With the text Match 3 gems and the highlight 3, the result is
        // [text color]Match [highlight color]3[-] gems[-], where the inner span overrides the
        // outer color; every occurrence is wrapped.
        string templateColor = string.Format("[{0}]{1}[-]", textColor.ToHex(), labelText);
        string template = string.Format("[{0}]{1}[-]", highlightColor.ToHex(), highlightText);

        string templateText = templateColor;

        if (templateColor.Contains(highlightText))
        {
            templateText = templateColor.Replace(highlightText, template);
        }

        
        label.text = templateText;
    }

    void OnEnable()
    {     
        if (started)
        {
            OnLocalize();
        }
    }

    void OnLocalize()
    {
        // A key with no translation is shown as the key text itself.
        labelText = Localization.Exists(textKey) ? Localization.Get(textKey) : textKey;
        highlightText = Localization.Exists(highlightKey) ? Localization.Get(highlightKey) : highlightKey;
        HighlightLabel();
    }

    void Start()
    {
        if (label == null)
        {
            label = GetComponent<UILabel>();
        }
        started = true;
        OnLocalize();
    }
}
