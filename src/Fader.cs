/*
 * Coroutines that animate the alpha or full color of a UI or rendering object frame by frame. Each
 * one checks the target against a fixed set of types and looks up its color property once through
 * reflection. It then advances a progress value t from 0 toward 1 every frame, shapes t with Ease,
 * and writes the interpolated color back until t reaches 1, then runs the optional callback. The
 * overloads without an EaseType start the linear version on this Fader and wait for it to finish.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Reflection;

public class Fader : MonoBehaviour
{
	/// <summary>
	/// The curve applied to progress t: None is linear, In starts slow, Out ends slow, and InOut is
	/// smooth at both ends.
	/// </summary>
	public enum EaseType
	{
		None,
		In,
		Out,
		InOut
	}

	public IEnumerator AlphaFade(object objectToFade, float startAlpha, float endAlpha, float fadeDuration = 0.8f, Action onFadeFinish = null, TimeLayer timeScale = TimeLayer.GameTime)
	{
		// Linear shortcut: runs the full fade as a nested coroutine and waits for it.
		yield return StartCoroutine(AlphaFade(objectToFade, startAlpha, endAlpha, fadeDuration, EaseType.None, onFadeFinish, timeScale));
	}

	public IEnumerator AlphaFade(object objectToFade, float startAlpha, float endAlpha, float timer, EaseType easeType, Action onFadeFinish = null, TimeLayer timeScale = TimeLayer.GameTime)
	{
		if (CheckType(objectToFade))
		{
			float t = 0;

			Type objectType = objectToFade.GetType();
			// A Material, SpriteRenderer, GUIText, TextMesh, UISprite or UITexture: each has a color property.
			PropertyInfo colorProperty = objectType.GetProperty("color");

			while(t < 1)
			{
				// Progress grows by frame delta divided by duration: with a duration of 0.8 and
				// 0.016 s frames, t reaches 1 after about 50 frames. Mathf.Lerp clamps its factor
				// to 0..1, so overshoot on the last frame cannot push alpha past endAlpha.
				t += timeScale.GetDeltaTime() * (1f / timer);

				// GUITexture, UISprite and UITexture are set through their typed color property.
				// RGB is copied unchanged and only alpha moves. Every other accepted type goes
				// through the reflected property.
				if (objectType == typeof(GUITexture))
				{
					GUITexture guiTextureObject = objectToFade as GUITexture;
					Color newColor = new Color(guiTextureObject.color.r, guiTextureObject.color.g, guiTextureObject.color.b, guiTextureObject.color.a);
					newColor.a = Mathf.Lerp(startAlpha, endAlpha, Ease(t, easeType));
					guiTextureObject.color = newColor;
				}
				else if (objectType == typeof(UISprite))
				{
					UISprite spriteObject = objectToFade as UISprite;
					Color newColor = new Color(spriteObject.color.r, spriteObject.color.g, spriteObject.color.b, spriteObject.color.a);
					newColor.a = Mathf.Lerp(startAlpha, endAlpha, Ease(t, easeType));
					spriteObject.color = newColor;
				}
				else if (objectType == typeof(UITexture))
				{
					UITexture textureObject = objectToFade as UITexture;
					Color newColor = new Color(textureObject.color.r, textureObject.color.g, textureObject.color.b, textureObject.color.a);
					newColor.a = Mathf.Lerp(startAlpha, endAlpha, Ease(t, easeType)); 
					textureObject.color = newColor;
				}
				else
				{
					// Reading the color again each frame keeps any RGB changes made elsewhere
					// during the fade.
					Color newColor = (Color)colorProperty.GetValue(objectToFade, null);
					newColor.a = Mathf.Lerp(startAlpha, endAlpha, Ease(t, easeType));
					colorProperty.SetValue(objectToFade, newColor, null);
				}

				yield return null;
			}

            // Runs only after the loop ends, and never when CheckType rejected the object.
            if (onFadeFinish != null)
			{
				onFadeFinish();
			}
		}
	}

	public IEnumerator ColorFade(object objectToFade, Color startColor, Color endcolor, float timer, Action onFadeFinish = null)
	{
		yield return StartCoroutine(ColorFade(objectToFade, startColor, endcolor, timer, EaseType.None, onFadeFinish));
	}

	public IEnumerator ColorFade(object objectToFade, Color startColor, Color endColor, float timer, EaseType easeType, Action onFadeFinish = null)
	{
		if (CheckType(objectToFade))
		{
			float t = 0;

			Type objectType = objectToFade.GetType();
			PropertyInfo colorProperty = objectType.GetProperty("color");

			while(t < 1)
			{
				// Unlike AlphaFade, this uses Time.deltaTime, so it follows Time.timeScale and
				// makes no progress while the scale is 0.
				t += Time.deltaTime * (1f / timer);

				if (objectType == typeof(GUITexture))
				{
					GUITexture guiTextureObject = objectToFade as GUITexture;
					Color newColor = Color.Lerp(startColor, endColor, Ease(t, easeType));
					guiTextureObject.color = newColor;
				}
				else if (objectType == typeof(SpriteRenderer))
				{
					SpriteRenderer rendererObject = objectToFade as SpriteRenderer;
					Color newColor = Color.Lerp(startColor, endColor, Ease(t, easeType));
					rendererObject.color = newColor;					
				}
				else if (objectType == typeof(GUIText))
				{
					GUIText textObject = objectToFade as GUIText;
					Color newColor = Color.Lerp(startColor, endColor, Ease(t, easeType));
					textObject.color = newColor;
				}
				else if (objectType == typeof(TextMesh))
				{
					TextMesh meshObject = objectToFade as TextMesh;
					Color newColor = Color.Lerp(startColor, endColor, Ease(t, easeType));
					meshObject.color = newColor;
				}
				else
				{
					Color newColor = Color.Lerp(startColor, endColor, Ease(t, easeType));
					colorProperty.SetValue(objectToFade, newColor, null);
				}
				
				yield return null;
			}

            if (onFadeFinish != null)
			{
				onFadeFinish();
			}
		}
	}

	/// <summary>
	/// Cycles through colorRange, spending timer divided by the number of entries on each
	/// transition, including the wrap from the last color back to the first. For example, 4 colors
	/// with a timer of 2 give four 0.5 s steps, the last going from colorRange[3] to colorRange[0].
	/// </summary>
	public IEnumerator ColorFade(object objectToFade, Color[] colorRange, float timer, bool repeat)
	{
		if (colorRange.Length < 2)
		{
			Debug.LogError("Error: color array must have at least 2 entries");
		}
		else if (CheckType(objectToFade))
		{
			timer /= colorRange.Length;

			int i = 0;

			Type objectType = objectToFade.GetType();
			PropertyInfo colorProperty = objectType.GetProperty("color");

			// With repeat false, the loop ends once i wraps back to 0, after every transition has
			// run once. With repeat true, it runs until the coroutine is stopped.
			while(true)
			{
				float t = 0;
				
				while(t < 1)
				{
					t += Time.deltaTime * (1f / timer);
					
					if (objectType == typeof(GUITexture))
					{
						GUITexture guiTextureObject = objectToFade as GUITexture;
						// No easing is applied here: t goes straight into Color.Lerp, which clamps
						// the overshoot on the final frame.
						Color newColor = Color.Lerp(colorRange[i], colorRange[(i+1)%colorRange.Length], t);
						guiTextureObject.color = newColor;
					}
					else
					{
						Color newColor = Color.Lerp(colorRange[i], colorRange[(i+1)%colorRange.Length], t);
						colorProperty.SetValue(objectToFade, newColor, null);
					}
					
					yield return null;
				}

				i = (i+1)%colorRange.Length;

				if (!repeat)
				{
					if (i == 0)
					{
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Accepts only an exact match with one of the listed types, because GetType is compared for
	/// equality and subclasses therefore fail. A null argument throws here instead of logging.
	/// </summary>
	bool CheckType(object objectToCheck)
	{
		bool isNotValidType = objectToCheck.GetType() != typeof(GUITexture) 
				&& objectToCheck.GetType() != typeof(Material) 
				&& objectToCheck.GetType() != typeof(UISprite)
				&& objectToCheck.GetType() != typeof(UITexture)
				&& objectToCheck.GetType() != typeof(SpriteRenderer)
				&& objectToCheck.GetType() != typeof(GUIText)
				&& objectToCheck.GetType() != typeof(TextMesh);

		if (isNotValidType)
		{
			Debug.LogError("Object is a " + objectToCheck.GetType() + ". It must be a GUITexture, Material, UISprite or UITexture.");
			return false;
		}

		return true;
	}

	/// <summary>
	/// Maps progress to eased progress. For t = 0.5, None gives 0.5, In gives 1 - cos(π/4) ≈ 0.293,
	/// Out gives sin(π/4) ≈ 0.707, and InOut gives SmoothStep 0.5.
	/// </summary>
	float Ease(float t, EaseType easeType)
	{
		if (easeType.Equals(EaseType.None))
		{
			return t;
		}
		else if (easeType.Equals(EaseType.In))
		{
			return Mathf.Lerp(0, 1, 1f - Mathf.Cos(t * Mathf.PI * 0.5f));
		}
		else if (easeType.Equals(EaseType.Out))
		{
			return Mathf.Lerp(0, 1, Mathf.Sin(t * Mathf.PI * 0.5f));
		}
		else
		{
			return Mathf.SmoothStep(0, 1, t);
		}
	}
}
