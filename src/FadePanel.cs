/*
 * Keeps a PanelManager reference and logs when a click message arrives.
 */
using UnityEngine;

public class FadePanel : MonoBehaviour {
	
	[SerializeField] private PanelManager panelManager;
	
	private void OnClick() {
		Debug.Log("OnClick");
	}
}
