/*
 * Sets Visible whenever a camera is about to render this object, and only an outside assignment
 * clears it.
 */
using UnityEngine;

public class AnimationTrigger : MonoBehaviour 
{
    [SerializeField]
	private FlamingoTriggerManager triggerManager;

	private bool visible;
	public bool Visible 
	{
		get { return visible;}
		set { visible = value;}
	}

	private void OnWillRenderObject()
	{
		visible = true;
	}
}
