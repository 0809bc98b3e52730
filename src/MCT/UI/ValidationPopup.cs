namespace MCT.UI
{
	using MCT.Database;

	using UnityEngine;
	using UnityEngine.Events;
	using UnityEngine.UI;

	/// <summary>
	/// Asks the operator to validate the trial, redo it or quit, and tells what comes next.
	/// </summary>
	public class ValidationPopup : MonoBehaviour
	{
		[SerializeField]
		private Button _quitButton;
		[SerializeField]
		private Button _redoButton;
		[SerializeField]
		private Button _validateButton;
		[SerializeField]
		private Text _nextTrial;

		public UnityEvent QuitButtonOnClick => this._quitButton.onClick;
		public UnityEvent RedoButtonOnClick => this._redoButton.onClick;
		public UnityEvent ValidateButtonOnClick => this._validateButton.onClick;

		/// <param name="translationInfo">Null when the test is over.</param>
		public void SetNextTranslationInfo (TranslationInfo translationInfo, int trialIndex)
		{
			this._nextTrial.text = translationInfo == null ? "Test completed" : $"Next: {translationInfo}, trial {trialIndex + 1}";
		}

		public void Show () => this.gameObject.SetActive (true);

		public void Hide () => this.gameObject.SetActive (false);
	}
}
