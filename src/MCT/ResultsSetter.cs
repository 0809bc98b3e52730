/*
 * Pushes measured results and age-based norms into the results table, the bar charts and the
 * weight-symmetry widgets, one slot per condition index. Norms are set at Start from the age range
 * held in Variables; SetResult and ResetResult then update a single condition. After values
 * change, charts that are compared side by side are given a shared maximum so they draw on the
 * same scale.
 */
using MCT.UI;

using System;

using System.Linq;
using System.Collections.Generic;

using Virtualis;

using UnityEngine;

using Limits = System.ValueTuple<float, float>;
namespace MCT
{
	public class ResultsSetter : Singleton<ResultsSetter>
	{
		[SerializeField]
		private ResultTabular _resultTabular;

		[SerializeField]
		private DualBarChart _reactionTimeLeft;
		[SerializeField]
		private DualBarChart _reactionTimeRight;

		[SerializeField]
		private BarChart _reactionTimeLeftNorm;
		[SerializeField]
		private BarChart _reactionTimeRightNorm;

		[SerializeField]
		private DualBarChart _reactionStrength;

		[SerializeField]
		private BarChart _velocityTopNorm;
		[SerializeField]
		private BarChart _velocityBottomNorm;

		[SerializeField]
		private List<WeightSymmetryResultWidget> _weightSymmetries = new List<WeightSymmetryResultWidget> ();

		public void Start ()
		{
			SetNorms ();
		}

		public void SetNorms ()
		{
			var ageRange = PersistentSingleton<Variables>.Instance.AgeRange;

			// Every index below ConditionCount is written, so _weightSymmetries needs at least
			// that many entries.
			for (int i = 0; i < Variables.ConditionCount; i++)
			{
				this._reactionTimeLeftNorm.SetValueAt (i, Variables.GetNorm(ageRange, ResultSection.ReactionTime_Left, i));
				this._reactionTimeRightNorm.SetValueAt (i, Variables.GetNorm(ageRange, ResultSection.ReactionTime_Right, i));

				this._velocityTopNorm.SetValueAt (i, Variables.GetNorm(ageRange, ResultSection.MeanVelocity_Top, i));
				this._velocityBottomNorm.SetValueAt (i, Variables.GetNorm(ageRange, ResultSection.MeanVelocity_Bottom, i));

				this._weightSymmetries[i].Norm = Variables.GetWeightSymmetryNormRange (ageRange, i);
			}

			RefreshAllMaximumOverrideVals ();
		}

		public void ResetResult (int conditionIndex)
		{
			this._resultTabular.ResetRow (conditionIndex);

			this._reactionTimeLeft.SetValueAt (conditionIndex, -1);
			this._reactionTimeRight.SetValueAt (conditionIndex, -1);

			this._reactionStrength.SetValueAt (conditionIndex, -1);

			this._weightSymmetries[conditionIndex].Symmetry = 0;
		}

		private void RefreshAllMaximumOverrideVals ()
		{
			RefreshMaximumOverrideVal (new BarChart[] { this._reactionTimeLeftNorm, this._reactionTimeLeft });
			RefreshMaximumOverrideVal (new BarChart[] { this._reactionTimeRightNorm, this._reactionTimeRight });
			RefreshMaximumOverrideVal (new BarChart[] { this._velocityTopNorm, this._reactionStrength, this._velocityBottomNorm });
		}

		private void RefreshMaximumOverrideVal (IEnumerable<BarChart> barCharts)
		{
			// Any exception in the lookup or assignment, such as a null chart reference, is
			// swallowed and the charts keep their previous override.
			try
			{
				// Each chart in the group receives the largest maxValue among them; for example,
				// maxima of 2.5 and 3.1 both become 3.1.
				float maximum = barCharts.Select (barChart => barChart.maxValue).Max ();

				barCharts.ForEach (barChart => barChart.maximumOverrideVal = maximum);
			}
			catch (Exception) { }
		}

		public void SetResult (int conditionIndex, Result result)
		{
			this._resultTabular.SetRow (conditionIndex, result);

			this._reactionTimeLeft.SetValueAt (conditionIndex, result.FootResults.Left.ReactionTime);
			this._reactionTimeRight.SetValueAt (conditionIndex, result.FootResults.Right.ReactionTime);

			this._reactionStrength.SetValueAt (conditionIndex, result.ReactionStrength);

			this._weightSymmetries[conditionIndex].Symmetry = result.WeightSymmetry;

			// Runs after the new values are set, so the shared maximum takes them into account.
			RefreshAllMaximumOverrideVals ();
		}
	}
}
