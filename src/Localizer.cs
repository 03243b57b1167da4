/*
 * Resolves a stored key, or the label's own text when the key is empty, to translated text and
 * pushes it into the attached label or sprite through the value setter. Start runs the first pass
 * and marks the component started, so OnEnable repeats the pass only on later activations. After
 * the text is set, the label's current text is copied and can then be cut to its first or last few
 * words.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Localizer : MonoBehaviour
{
    #region Nested Types

    public enum LocalizationFormatting
    {
        None,
        AllCaps
    }

    #endregion Nested Types

    #region Fields

    [SerializeField]
    string key;

    [SerializeField]
    LocalizationFormatting formatting;

    [SerializeField]
    int firstWords;

    [SerializeField]
    int lastWords;

    string labelText;
    UILabel label;
    bool started;

    #endregion Fields

    #region Properties

    /// <summary>
    /// Null or empty input is ignored. When the label is the label of an input field above it, the
    /// text goes to that field's default text instead of the label.
    /// </summary>
    public string value
    {
        set
        {
            if (!string.IsNullOrEmpty(value))
            {
                var component = GetComponent<UIWidget>();
                var label = (component as UILabel);
                var spite = (component as UISprite);
                if (label != null)
                {
                    var parent = NGUITools.FindInParents<UIInput>(label.gameObject);
                    if (parent != null
                        && parent.label == label)
                    {
                        parent.defaultText = value;
                    }
                    else
                    {
                        label.text = value;
                    }
                }
                else if (spite != null)
                {
                    spite.spriteName = value;
                }
            }
        }
    }

    #endregion Properties

    #region Methods

    void Awake()
    {
        label = GetComponent<UILabel>();
    }

    /// <summary>
    /// Cuts the text just before the firstWords-th space, so "one two three" with 2 gives "one
    /// two". With fewer spaces than that, the label keeps its text.
    /// </summary>
    void GetFirstXWords(string str)
    {
        int words = firstWords;
        for (int i = 0; i < str.Length; i++)
        {
            if (str[i].Equals(' '))
                words--;
            if (words == 0)
            {
                label.text = str.Substring(0, i);
                return;
            }
        }
    }

    /// <summary>
    /// A space ends a word and the last character closes the final word, so repeated spaces count
    /// as empty words. The last lastWords words each get a trailing space, so "one two three" with
    /// 2 gives "two three ".
    /// </summary>
    void GetLastXWords(string str)
    {
        string temp = string.Empty;
        List<string> words = new List<string>();
        for (int i = 0; i < str.Length; i++)
        {
            if (str[i].Equals(' ') || i == str.Length - 1)
            {
                if (i == str.Length - 1)
                    temp += str[i];
                words.Add(temp);
                temp = string.Empty;
            }
            else
                temp += str[i];
        }

        for (int i = 0; i < words.Count; i++)
        {
            if (i >= words.Count - lastWords)
            {
                temp += words[i];
                temp += " ";
            }
        }
        label.text = temp;
    }

    void OnEnable()
    {
        if (started)
            OnLocalize();
    }

    void Start()
    {
        started = true;
        OnLocalize();
    }

    void OnLocalize()
    {
        // An empty key takes the label's current text, which then stays stored as the key for
        // later passes.
        if (string.IsNullOrEmpty(key) && label != null)
            key = label.text;

        if (!string.IsNullOrEmpty(key))
        {
            string localizedText = Localization.Get(key);

            if (formatting != LocalizationFormatting.None)
                localizedText = FormatLocalization(localizedText);

            // Shows the key itself when the lookup returns nothing.
            this.value = string.IsNullOrEmpty(localizedText) ? key : localizedText;
        }

        if (label != null)
            labelText = label.text;

        if (firstWords != 0)
            GetFirstXWords(labelText);
        else if (lastWords != 0)
            GetLastXWords(labelText);
    }

    public string FormatLocalization(string localizedText)
    {
        switch (formatting)
        {
            case LocalizationFormatting.AllCaps:
                localizedText = localizedText.ToUpper();
                break;
        }
        return localizedText;
    }

    #endregion Methods
}
