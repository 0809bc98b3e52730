namespace MCT.UI
{
	using UnityEngine;

	/// <summary>
	/// Places its dot at a foot's COP on the drawn plate.
	/// </summary>
	public class PlateCOPPlacement : MonoBehaviour
	{
		/// <param name="cop">COP in plate-relative units, -1..1.</param>
		public void Set (Vector2 cop)
		{
			var rectTransform = (RectTransform)this.transform;

			rectTransform.anchorMin = rectTransform.anchorMax = (cop + Vector2.one) / 2;
		}
	}
}
