/*
 * A language flag button. When pressed, it passes its FlagLanguage to the nearest LanguagePanel
 * among its parents.
 */
using UnityEngine;

public class Flag : MonoBehaviour {
	[SerializeField] private FlagLanguage flagLanguage;
	
	public FlagLanguage FlagLanguage {
		get {
			return flagLanguage;
		}
	}
	
	public void OnLanguagePressed() {
		NGUITools.FindInParents<LanguagePanel>(gameObject).SetLanguage(flagLanguage);
	}
}
