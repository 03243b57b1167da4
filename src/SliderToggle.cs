/*
 * Makes a child of a binary slider act as a toggle: a click tweens the parent slider to the other
 * end.
 */
using UnityEngine;

public class SliderToggle : MonoBehaviour
{
	private UISlider slider;

	private BinarySlider binarySlider;

	private void Start()
	{
		// Looks up the UISlider on the parent and the BinarySlider on the same object. A warning
		// is logged if no slider is found.
		if (this.slider == null)
		{
			this.slider = base.transform.parent.GetComponent<UISlider>();
			this.binarySlider = this.slider.GetComponent<BinarySlider>();
		}
		if (this.slider == null)
		{
			Debug.LogWarning("No slider found on parent");
		}
	}

	private void OnClick()
	{
		float value = this.slider.value;
		// Only an exact value of 1 moves the slider to 0. Any other value, partway values
		// included, moves it to 1.
		float sliderValue = (value != 1f) ? 1 : 0;
		this.binarySlider.TweenSliderValue(value, sliderValue);
	}
}
