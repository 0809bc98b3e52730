/*
 * Shows a 0..1 progress by setting the fill's right anchor. TweenTo sets the target and either
 * jumps to it or lets Update move towards it frame by frame.
 */
namespace MCT.UI
{
	using MCT.UI.Constants;

	using UnityEngine;

	public class ProgressBar : MonoBehaviour
	{
		[SerializeField]
		private RectTransform _fill;

		private float _target;

		/// <summary>
		/// Shown progress, 0..1.
		/// </summary>
		public float Progress { get; private set; }

		/// <param name="immediate">Shows the progress now instead of moving to it.</param>
		public void TweenTo (float progress, bool immediate)
		{
			this._target = progress;

			if (immediate)
				Show (progress);
		}

		private void Update ()
		{
			float step = Time.deltaTime / TransitionDuration.Short;

			// The move per frame is clamped to step, so a change from 0 to 1 takes
			// TransitionDuration.Short seconds and never overshoots the target.
			if (this.Progress != this._target)
				Show (this.Progress + Mathf.Clamp (this._target - this.Progress, -step, step));
		}

		private void Show (float progress)
		{
			this.Progress = progress;
			this._fill.anchorMax = new Vector2 (progress, this._fill.anchorMax.y);
		}
	}
}
