namespace MCT.UI
{
	using System.Linq;

	using UnityEngine;
	using UnityEngine.UI.Extensions;

	/// <summary>
	/// Draws one foot's COP path from the statokinesigram recording while bound.
	/// </summary>
	public class UILineRendererDrawerLink : MonoBehaviour
	{
		[SerializeField]
		private UILineRenderer _lineRenderer;

		[SerializeField]
		private bool _rightFoot;

		private bool _bound;

		public void BindToLineRenderer () => this._bound = true;

		public void UnbindToLineRenderer () => this._bound = false;

		private void Update ()
		{
			if (!this._bound)
				return;

			// COP from -1..1 to the line renderer's 0..1 space.
			this._lineRenderer.Points = StatokinesigramManager.Instance.StatokinesigramRecords
				.Select (record => ((this._rightFoot ? record.COP.Right : record.COP.Left) + Vector2.one) / 2)
				.ToArray ();
		}
	}
}
