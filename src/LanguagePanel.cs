/*
 * Lets the player pick the interface language from a scrolling grid of flag toggles and pushes the
 * change to localizable objects. The toggles are collected once in Start, including inactive ones.
 * Each show turns on the toggle whose Flag matches the current Localization.language.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguagePanel : Panel
{
    [SerializeField]
    private UIGrid grid;

    [SerializeField]
    private UIScrollView scrollView;

    private List<UIToggle> flags;

    private FlagLanguage currentLanguage;

    public LanguagePanel()
    {
    }

    private void Start()
    {
        this.flags = new List<UIToggle>(this.scrollView.GetComponentsInChildren<UIToggle>(true));
    }

    protected override void OnActivate()
    {
        this.grid.Reposition();
        this.scrollView.ResetPosition();
        this.scrollView.transform.SetLocalY(0f);
    }

    protected override void OnBeforeShow()
    {
        base.OnBeforeShow();
        base.SetScrollbar(this.scrollView);
        this.currentLanguage = Localization.language.ToEnum<FlagLanguage>();
        foreach (UIToggle flag in this.flags)
        {
            if (flag.GetComponent<Flag>().FlagLanguage != this.currentLanguage)
            {
                continue;
            }
            flag.value = true;
        }
    }

    public void SetLanguage(FlagLanguage flagLanguage)
    {
        Localization.language = flagLanguage.ToString();
        this.currentLanguage = flagLanguage;
        // Broadcasting OnLocalize lets labels refresh to the new language immediately.
        NGUITools.Broadcast("OnLocalize", this.currentLanguage);
    }
}
