namespace MCT.UI
{
	using UnityEngine;

	/// <summary>
	/// A condition's widgets: its progress bar and the COP paths of both feet.
	/// </summary>
	public class Condition : MonoBehaviour
	{
		public ProgressBar ProgressBar;
		public UILineRendererDrawerLink UILineRendererDrawerLinkLeft;
		public UILineRendererDrawerLink UILineRendererDrawerLinkRight;
	}
}
