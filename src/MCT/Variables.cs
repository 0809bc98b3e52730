namespace MCT
{
	using System.Collections.Generic;
	using System.Linq;

	using UnityEngine;

	using Virtualis;

	/// <summary>
	/// Patient data, each trial's result and the norms.
	/// </summary>
	public class Variables : PersistentSingleton<Variables>
	{
		public const int ConditionCount = 6;
		public const int TrialCount = 3;

		/// <summary>
		/// Norms by age range, section and condition. Placeholder values, not clinical norms.
		/// Seconds for reaction times, degrees/s for velocities; the weight symmetry sections hold the
		/// lower (left) and upper (right) bounds of the normal symmetry, -1..1.
		/// </summary>
		private static readonly float[,,] _norms =
		{
			{ // From20To59
				{ 0.14f, 0.14f, 0.14f, 0.14f, 0.14f, 0.14f }, // ReactionTime_Left
				{ 0.14f, 0.14f, 0.14f, 0.14f, 0.14f, 0.14f }, // ReactionTime_Right
				{ 2.0f, 4.0f, 6.0f, 2.0f, 4.0f, 6.0f }, // MeanVelocity_Top
				{ 1.5f, 3.0f, 4.5f, 1.5f, 3.0f, 4.5f }, // MeanVelocity_Bottom
				{ -0.2f, -0.2f, -0.2f, -0.2f, -0.2f, -0.2f }, // WeightSymmetry_Left
				{ 0.2f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f }, // WeightSymmetry_Right
			},
			{ // From60To69
				{ 0.15f, 0.15f, 0.15f, 0.15f, 0.15f, 0.15f },
				{ 0.15f, 0.15f, 0.15f, 0.15f, 0.15f, 0.15f },
				{ 1.8f, 3.6f, 5.4f, 1.8f, 3.6f, 5.4f },
				{ 1.3f, 2.7f, 4.0f, 1.3f, 2.7f, 4.0f },
				{ -0.25f, -0.25f, -0.25f, -0.25f, -0.25f, -0.25f },
				{ 0.25f, 0.25f, 0.25f, 0.25f, 0.25f, 0.25f },
			},
			{ // From70To79
				{ 0.16f, 0.16f, 0.16f, 0.16f, 0.16f, 0.16f },
				{ 0.16f, 0.16f, 0.16f, 0.16f, 0.16f, 0.16f },
				{ 1.6f, 3.2f, 4.8f, 1.6f, 3.2f, 4.8f },
				{ 1.2f, 2.4f, 3.6f, 1.2f, 2.4f, 3.6f },
				{ -0.3f, -0.3f, -0.3f, -0.3f, -0.3f, -0.3f },
				{ 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f },
			},
		};

		/// <summary>
		/// Patient's height, in cm.
		/// </summary>
		public float PatientHeight = 170;

		public AgeRange AgeRange;

		/// <summary>
		/// Current weight symmetry, -1 (all left) to 1 (all right).
		/// </summary>
		public float Symmetry;

		/// <summary>
		/// Mean reaction time (s) of both feet over the medium and large conditions.
		/// </summary>
		public float CompositeLatency { get; private set; }

		private readonly Result[,] _results = new Result[ConditionCount, TrialCount];
		private readonly float[,,] _computedReactionTimes = new float[ConditionCount, TrialCount, 2];
		private readonly bool[,,] _removedReactionTimes = new bool[ConditionCount, TrialCount, 2];

		public static float GetNorm (AgeRange ageRange, ResultSection section, int condition) =>
			_norms[(int)ageRange, (int)section, condition];

		public static (float, float) GetWeightSymmetryNormRange (AgeRange ageRange, int condition) =>
			(GetNorm (ageRange, ResultSection.WeightSymmetry_Left, condition), GetNorm (ageRange, ResultSection.WeightSymmetry_Right, condition));

		public void SetTrialResult (int condition, int trial, Result result)
		{
			this._results[condition, trial] = result;
			this._computedReactionTimes[condition, trial, 0] = result.FootResults.Left.ReactionTime;
			this._computedReactionTimes[condition, trial, 1] = result.FootResults.Right.ReactionTime;
			this._removedReactionTimes[condition, trial, 0] = this._removedReactionTimes[condition, trial, 1] = false;

			ShowConditionResult (condition);
		}

		public void EditReactionTime (int condition, int trial, bool right, float reactionTime)
		{
			if (right)
				this._results[condition, trial].FootResults.Right.ReactionTime = reactionTime;
			else
				this._results[condition, trial].FootResults.Left.ReactionTime = reactionTime;

			ShowConditionResult (condition);
		}

		/// <summary>
		/// Leaves the reaction time out of its foot's mean.
		/// </summary>
		public void RemoveReactionTime (int condition, int trial, bool right)
		{
			this._removedReactionTimes[condition, trial, right ? 1 : 0] = true;

			ShowConditionResult (condition);
		}

		/// <summary>
		/// Brings back the computed reaction time.
		/// </summary>
		public void RestoreReactionTime (int condition, int trial, bool right)
		{
			this._removedReactionTimes[condition, trial, right ? 1 : 0] = false;

			EditReactionTime (condition, trial, right, this._computedReactionTimes[condition, trial, right ? 1 : 0]);
		}

		public void ComputeAndSetCompositeScore ()
		{
			this.CompositeLatency = new[] { 1, 2, 4, 5 }
				.SelectMany (condition => GetValidReactionTimes (condition, false).Concat (GetValidReactionTimes (condition, true)))
				.DefaultIfEmpty ()
				.Average ();

			Debug.Log ($"Composite latency: {this.CompositeLatency}s");
		}

		private IEnumerable<float> GetValidReactionTimes (int condition, bool right) =>
			Enumerable.Range (0, TrialCount)
				.Where (trial => this._results[condition, trial] != null && !this._removedReactionTimes[condition, trial, right ? 1 : 0])
				.Select (trial => right ? this._results[condition, trial].FootResults.Right.ReactionTime : this._results[condition, trial].FootResults.Left.ReactionTime);

		private void ShowConditionResult (int condition)
		{
			var results = Enumerable.Range (0, TrialCount).Select (trial => this._results[condition, trial]).Where (result => result != null).ToList ();
			var mean = results.Aggregate (Result.Zero, (sum, result) => sum + result) / results.Count;

			mean.FootResults.Left.ReactionTime = GetValidReactionTimes (condition, false).DefaultIfEmpty ().Average ();
			mean.FootResults.Right.ReactionTime = GetValidReactionTimes (condition, true).DefaultIfEmpty ().Average ();

			ResultsSetter.Instance.SetResult (condition, mean);
		}
	}
}
