/*
 * Makes a UISlider act as a two-state switch bound to a player preference. Start loads the saved
 * value and localizes the off and on texts. When a drag ends, the slider tweens to the nearer end,
 * and when the tween completes SaveValue stores the value as a bool or float and saves
 * PlayerPrefs. The label shows the text, and optionally the alignment, of the rounded value, and
 * the thumb turns yellow while the value sits between the ends.
 */
using UnityEngine;

[RequireComponent(typeof(UISlider))]
public class BinarySlider : MonoBehaviour
{
	private UISlider slider;
	private UILabel sliderLabel;
	private UISprite sliderThumb;

	[SerializeField] private PlayerPreference savedValueName;
	[SerializeField] private bool booleanPreference;

	[SerializeField] private string offTextKey = "SettingsPanel.Off";
	[SerializeField] private string onTextKey = "SettingsPanel.On";
	/// <summary>
	/// Set at the end of Start, because OnEnable runs before Start on the first enable, when the
	/// label texts are not ready yet.
	/// </summary>
	private bool started;
	private string offText;
	private string onText;

	[SerializeField] private bool alignToOption;
	
	void Awake()
	{
		slider = GetComponent<UISlider>();
		sliderLabel = slider.GetComponentInChildren<UILabel>();
		sliderThumb = slider.thumb.GetComponent<UISprite>();

		slider.onDragFinished += OnDragFinished;
	}

	private void OnDragFinished()
	{
		// Snaps to the closer end: 0.3 goes to 0 and 0.7 to 1, while exactly 0.5 rounds to 0
		// because Mathf.RoundToInt rounds halves to even.
		TweenSliderValue(slider.value, Mathf.RoundToInt(slider.value));
	}

	void OnEnable()
	{
		if (started)
		{
			OnLocalize();
		}
	}
	
	void SaveValue()
	{
		if (booleanPreference)
		{
			// Values above 0.5 count as on, so exactly 0.5 is stored as false.
			savedValueName.SetBool(slider.value > .5f);
		}
		else
		{
			savedValueName.SetFloat(slider.value);
		}
		
		PlayerPrefs.Save();
	}
	
	void Start()
	{
		if (sliderLabel)
		{
			EventDelegate.Add(slider.onChange, UpdateLabel);
		}

		if (savedValueName != PlayerPreference.None)
		{
			// A missing bool loads as off (0), and a missing float loads as 1.
			if (booleanPreference)
			{
				slider.value = savedValueName.GetBool(false) ? 1 : 0;
			}
			else
			{
				slider.value = savedValueName.GetFloat(1);
			}
		}
		
		started = true;
		OnLocalize();
	}

	public void TweenSliderValue(float fromValue, float toValue)
	{
		fromValue = Mathf.Clamp01(fromValue);
		toValue = Mathf.Clamp01(toValue);
			
		// iTween calls SliderOnUpdateCallback by name each frame with the interpolated value, then
		// calls SaveValue once at the end. Ignoring the time scale keeps the tween running while
		// Time.timeScale is 0.
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", fromValue,
			"to", toValue,
			"time", .1f,
			"onupdatetarget", gameObject,
			"onupdate", "SliderOnUpdateCallback",
			"oncompletetarget", gameObject,
			"oncomplete", "SaveValue",
			"easetype", iTween.EaseType.easeOutQuad,
			"ignoretimescale", true
		));
	}
	
	private void SliderOnUpdateCallback(float newValue)
	{
		// The thumb is reset to white each step; if there is a label, the value change runs
		// UpdateLabel, which turns it yellow again until the value reaches 0 or 1.
		sliderThumb.color = Color.white;
		slider.value = newValue;
	}
	
	private void UpdateLabel()
	{
		int currentValue = Mathf.RoundToInt(slider.value);
		
		if (currentValue == 0)
		{
			sliderLabel.text = offText;
			if (alignToOption)
			{
				sliderLabel.alignment = NGUIText.Alignment.Right;
			}
		}
		else
		{
			sliderLabel.text = onText;
			if (alignToOption)
			{
				sliderLabel.alignment = NGUIText.Alignment.Left;
			}
		}
		
		if (slider.value != 0 && slider.value != 1)
		{
			sliderThumb.color = Color.yellow;
		}
		else
		{
			sliderThumb.color = Color.white;
		}
	}
	
	private void OnLocalize()
	{
		if (!sliderLabel)
		{
			return;
		}

		// An empty key keeps the label's current text as that state's text.
		offText = !string.IsNullOrEmpty(offTextKey) ? Localization.Get(offTextKey) : sliderLabel.text;
		onText = !string.IsNullOrEmpty(onTextKey) ? Localization.Get(onTextKey) : sliderLabel.text;
		
		UpdateLabel();
	}
}
