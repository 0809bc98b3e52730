/*
 * Places a normal-range band and a marker on a horizontal -1..1 symmetry axis, mapped to anchors
 * 0..1 by SymmetryIndicator.ToAnchor. Setting Norm stretches the band between its bounds. Setting
 * Symmetry moves the marker and prints the value with two decimals.
 */
namespace MCT.UI
{
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// A condition's weight symmetry (-1 all left, 1 all right) against its normal range.
	/// </summary>
	public class WeightSymmetryResultWidget : MonoBehaviour
	{
		[SerializeField]
		private RectTransform _normRange;
		[SerializeField]
		private RectTransform _marker;
		[SerializeField]
		private Text _value;

		private (float, float) _norm;
		private float _symmetry;

		public (float, float) Norm
		{
			get => this._norm;
			set
			{
				this._norm = value;
				// A norm of (-0.2, 0.2) gives anchors 0.4 to 0.6, at full height.
				this._normRange.anchorMin = new Vector2 (SymmetryIndicator.ToAnchor (value.Item1), 0);
				this._normRange.anchorMax = new Vector2 (SymmetryIndicator.ToAnchor (value.Item2), 1);
			}
		}

		public float Symmetry
		{
			get => this._symmetry;
			set
			{
				this._symmetry = value;
				this._marker.anchorMin = this._marker.anchorMax = new Vector2 (SymmetryIndicator.ToAnchor (value), 0.5f);
				this._value.text = value.ToString ("F2");
			}
		}
	}
}
