/*
 * A single heart icon that switches between the filled sprite and the empty one, dimming the empty
 * sprite to 0.75 alpha. Lazy initialization lets Fill or Empty run before Awake, and setting the
 * state the heart already has does nothing.
 */
using UnityEngine;

public class Heart : MonoBehaviour
{
	private const string EMPTY_SPRITE = "Heart_Carved";
	private const string FILLED_SPRITE = "Heart";
	
	/// <summary>
	/// Starts false, so an Empty call before any Fill leaves the sprite as it is.
	/// </summary>
	private bool filled;
	private UISprite sprite;
	private bool initialized;
	
	void Awake()
	{
		Initialize();
	}
	
	public void Empty()
	{
		Initialize();
		
		if (filled)
		{
			sprite.spriteName = EMPTY_SPRITE;
			sprite.alpha = .75f;
			filled = false;
		}
	}
	
	public void Fill()
	{
		Initialize();
		
		if (!filled)
		{
			sprite.spriteName = FILLED_SPRITE;
			sprite.alpha = 1;
			filled = true;
		}
	}
	
	private void Initialize()
	{
		if (initialized)
		{
			return;
		}
		
		initialized = true;
		sprite = GetComponent<UISprite>();
	}
}
