namespace MCT.UI
{
	using System.Collections.Generic;
	using System.Linq;

	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// One bar a condition, its height relative to the chart's maximum, with its value.
	/// </summary>
	public class BarChart : MonoBehaviour
	{
		[SerializeField]
		private List<RectTransform> _bars = new List<RectTransform> ();
		[SerializeField]
		private List<Text> _labels = new List<Text> ();

		private float[] _values;
		private float _maximumOverrideVal;

		/// <summary>
		/// Highest value of the chart.
		/// </summary>
		public float maxValue => this._values.Max ();

		/// <summary>
		/// Top of the chart, shared with the charts beside it.
		/// </summary>
		public float maximumOverrideVal
		{
			get => this._maximumOverrideVal;
			set
			{
				this._maximumOverrideVal = value;
				Refresh ();
			}
		}

		private void Awake ()
		{
			this._values = Enumerable.Repeat (-1f, this._bars.Count).ToArray ();
		}

		/// <param name="value">-1 for no value.</param>
		public void SetValueAt (int index, float value)
		{
			this._values[index] = value;
			Refresh ();
		}

		private void Refresh ()
		{
			float maximum = this._maximumOverrideVal > 0 ? this._maximumOverrideVal : this.maxValue;

			for (int i = 0; i < this._bars.Count; i++)
			{
				bool hasValue = this._values[i] != -1;

				this._bars[i].anchorMax = new Vector2 (this._bars[i].anchorMax.x, hasValue && maximum > 0 ? this._values[i] / maximum : 0);
				this._labels[i].text = hasValue ? this._values[i].ToString ("0.###") : "";
			}
		}
	}
}
