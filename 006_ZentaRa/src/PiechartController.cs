using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using UnityEngine.SocialPlatforms;
using FenroTor.Values;
using FenroTor.Localization;

public class PiechartController : MonoBehaviour
{
	//The piechat holds 4 slices with the result percentage and a legend that tells how the percentage has been calculated with respects to what we've defined our winning/loosing states to be.
	public PiechartSlice[] piechartSlices;

	//Inits the component by resetting its slices to their default state.
	public void Init()
	{
		// Each slice gets 0.25 more lightening than the previous one: 0, 0.25, 0.5, 0.75 for four
		// slices.
		for (int i = 0; i < piechartSlices.Length; i++)
		{
			//We reset the slice gameobject to its default state, where the Image Fill is 0, it looks transparent and its attached label 
			//has no text and no rotation.
			piechartSlices[i].ResetSlice();

			//We set the color of the slice. It will have the color defined in the PiechartSlice component
			//on the editor, each slice lighten this color deppending on the slice index. This way its much easier to tell apart different slices
			//in the same chart.
			piechartSlices[i].AlterSliceColor(0.25f * i);
		}
	}

	//We pass the results in form of percentage and distribute the values betwen the 4 slices of the piechart.
	public void SetValues(float[] _percentages)
	{
		//There's an error if the number of parseable values does not match.
		if (_percentages.Length != piechartSlices.Length)
		{
			throw new System.Exception("The number of percentages to draw does not matches the number of defined slices");
		}

		//We check that the percentages add up to 100% and throw an error in case they do not.
		float percentageSum = 0f;
		for (int i = 0; i < _percentages.Length; i++)
		{
			percentageSum += _percentages[i];
		}
		// An approximate float comparison, so values such as 33.3 + 33.3 + 33.4 are accepted.
		if (!Mathf.Approximately(percentageSum, 100f))
		{
			throw new System.Exception("The total percentage is not 100%");
		}

		//We pass the percentages to 0/1 notation as its easier to work with them
		//in Fill Terms..
		float[] progressPercentage = new float[_percentages.Length];
		float totalAmount = 0f;
		for (int i = 0; i < _percentages.Length; i++)
		{
			progressPercentage[i] = _percentages[i] / 100f;
			// Fill amounts are cumulative: later slices draw over earlier ones. For 40/30/20/10
			// the fills are 0.4, 0.7, 0.9 and 1.0, so their order in the hierarchy matters.
			totalAmount += progressPercentage[i];

			// Angle of the slice midpoint, clockwise. For 40 then 30: (0.7 − 0.15) × 360 gives
			// −198 degrees.
			float ang = -1f * Mathf.Abs(totalAmount - (progressPercentage[i] * 0.5f)) * 360f;

			piechartSlices[i].SetSliceFill(progressPercentage[i], totalAmount, ang);
		}
	}

	public void UpdateColor()
	{
		for (int i = 0; i < piechartSlices.Length; i++)
		{
			piechartSlices[i].AlterSliceColor(0.25f * i);
		}
	}

	[System.Serializable]
	public class PiechartSlice
	{
		//The Image will fill the 360° points depending on the percentage.
		public Image sliceImage;
		//Each Image has a label, this label will rotate alongside its host.
		public PiechartLabel sliceLabel;

		//We define a percentage of the whole chart in 0 to 1 notation, since fillAmmount works with this notation as well.
		//The totalAmount variable makes chaining the slices possible. Because fill starts in 0 at lets say 12:00, this slices need to 
		//specify the angle in the chart they are beginning to fill. Also we pass a Z angle to rotate its label in the direction facing the center of the chart.
		public void SetSliceFill(float _fillAmount, float _totalAmount, float _rotationAngle, bool _hasEase = false)
		{
			sliceImage.fillAmount = _totalAmount;

			//If theres 0% on the chart, we dont bother updating the label and hide it instead.
			if (_fillAmount != 0)
			{
				sliceLabel.labelHolder.gameObject.SetActive(true);
				//Setting texts and rotations
				sliceLabel.SetText((_fillAmount * 100f).ToString() + "%");
				// Past 180 degrees the label switches to its right pivot, so its text stays
				// readable on the left half.
				sliceLabel.SetPosition(Mathf.Abs(_rotationAngle));
				//We need to know the height of the image
				sliceLabel.SetRadius(sliceImage.rectTransform.rect.height * 0.525f);
				sliceLabel.RotateText(_rotationAngle, _hasEase);
				ZentaRa.Debug.Log(sliceLabel.labelText.text + " " + _rotationAngle.ToString());
			}
			else
			{
				// A slice of 0% is hidden until a later non-zero value shows it again.
				sliceLabel.labelHolder.gameObject.SetActive(false);
			}
		}

		//As we need to octract results from the 'accepted states', we have to make all the slices the same color, and lighten it by an amount the further they are in the chart from the zero
		public void AlterSliceColor(float _colorPercentage)
		{
			//We reset the color first
			sliceImage.GetComponent<ColorManager>().SetColor();
			// SetColor runs first so the lightening always starts from the base color, not from an
			// already lightened one.
			sliceImage.color = Colors.LightenColor(sliceImage.color, _colorPercentage);
		}

		//Resets the picture for a new usage
		public void ResetSlice()
		{
			ResetSliceFill();
			ResetSliceLabel();
			AlterSliceColor(1f);
		}

		#region Reset

		void ResetSliceFill()
		{
			sliceImage.fillAmount = 0f;
		}

		void ResetSliceLabel()
		{
			sliceLabel.SetText(string.Empty);
			sliceLabel.ResetRotations();
			sliceLabel.SetRadius(sliceImage.rectTransform.rect.height * 0.525f);
		}

		#endregion
	}

	[System.Serializable]
	public class PiechartLabel
	{
		//Each label has two important componentes. The Container that will rotate with the slice, and the text that wil rotate parallel to the Y axis.
		//We mantain this variables public for the component can be accessed from the editor in case they need more precise adjustments or some status quo change is needed.
		//However it is normal to have them on their default position, so this values can be overriden at any time by the Script.
		public RectTransform labelHolder;
		public TextMeshProUGUI labelText;
		//The base text gets setted up on the editor, dynamic text wont be overriden with this.
		public string baseText;
		/// <summary>
		/// Cached the first time LabelTextRt is used.
		/// </summary>
		private RectTransform labelTextRt;

		//We get the rectTransform of the text but cache it on first calculate to avoid further computations.
		public RectTransform LabelTextRt
		{
			get
			{
				if (labelTextRt == null)
				{
					labelTextRt = labelText.GetComponent<RectTransform>();
				}

				return labelTextRt;
			}
		}

		//Sets a string alongside the baseText.
		public void SetText(string _text)
		{
			// baseText is a localization key suffix; the percentage is appended after a space.
			labelText.text = LocalizationManager.instance.GetTextValue("results.Master."+ baseText) + " " + _text;
		}

		//Per normal, we rotate the container in Z and the text in -Z so it always face forward.
		public void RotateText(float _angle, bool _hasEase)
		{
			
			labelHolder.rotation = Quaternion.Euler(new Vector3(0f, 0f, _angle));
			// The counter-rotation cancels the holder's turn, so the text stays level.
			LabelTextRt.localRotation = Quaternion.Euler(new Vector3(0f, 0f, _angle * -1f));
		}

		//Setting text an offset to the diameter so it never invades the image sector.
		public void SetRadius(float _radius)
		{
		
			LabelTextRt.anchoredPosition = new Vector2(0f, _radius);
	
		}

		//We need to make the text jump sides past 180 degrees, otherwise the text will look weird beacuse its baseline will start at its end.
		public void SetPosition(float _angle)
		{
			LabelTextRt.pivot = new Vector2(_angle <= 180 ? 0 : 1, 0);//Jumping to the other side of its starting point
			LabelTextRt.anchoredPosition = Vector2.zero;//Setting to 0,0 what translates to its start anchor
			labelText.alignment = _angle <= 180 ? TextAlignmentOptions.MidlineLeft : TextAlignmentOptions.MidlineRight;
			
		}

		//Rotating back to Vector3.zero
		public void ResetRotations()
		{
			LabelTextRt.localRotation = Quaternion.Euler(Vector3.zero);
			labelHolder.rotation = Quaternion.Euler(Vector3.zero);
		}
	}
}
