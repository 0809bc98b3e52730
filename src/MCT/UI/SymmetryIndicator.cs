namespace MCT.UI
{
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// Live weight symmetry: -1 all left, 1 all right.
	/// </summary>
	public class SymmetryIndicator : MonoBehaviour
	{
		[SerializeField]
		private RectTransform _marker;
		[SerializeField]
		private Text _value;

		private float _symmetryValue;

		public float Value
		{
			get => this._symmetryValue;
			set
			{
				this._symmetryValue = value;
				this._marker.anchorMin = this._marker.anchorMax = new Vector2 (ToAnchor (value), 0.5f);
				this._value.text = value.ToString ("F2");
			}
		}

		/// <returns>Horizontal anchor, 0..1, of a symmetry.</returns>
		public static float ToAnchor (float symmetry) => (symmetry + 1) / 2;
	}
}
