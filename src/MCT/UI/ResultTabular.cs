namespace MCT.UI
{
	using System.Collections.Generic;

	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// One row a condition: reaction times, reaction strength and weight symmetry.
	/// </summary>
	public class ResultTabular : MonoBehaviour
	{
		[SerializeField]
		private List<Text> _rows = new List<Text> ();

		public void SetRow (int conditionIndex, Result result)
		{
			this._rows[conditionIndex].text =
				$"{result.FootResults.Left.ReactionTime * 1000:F0} ms | {result.FootResults.Right.ReactionTime * 1000:F0} ms | {result.ReactionStrength:F2} °/s | {result.WeightSymmetry:F2}";
		}

		public void ResetRow (int conditionIndex) => this._rows[conditionIndex].text = "-";
	}
}
