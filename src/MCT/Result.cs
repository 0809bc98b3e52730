/*
 * Combines both feet's results with a weight-symmetry value and a total reaction strength, with
 * operators for summing and scaling so repeated trials can be averaged by adding them and dividing
 * by the count. Each operator returns a new Result built from the per-foot operators.
 */
namespace MCT
{
	public class Result
	{
		public SideValues<OneFootResult> FootResults;

		public float WeightSymmetry;

		public float ReactionStrength;

		public static Result Zero
		{
			get => new Result
			{
				FootResults = (OneFootResult.Zero, OneFootResult.Zero),
				WeightSymmetry = 0,
				ReactionStrength = 0
			};
		}

		/// <summary>
		/// Sets the total reaction strength to the sum of both feet's values, e.g. 12.5 + 10 gives
		/// 22.5, and returns the same instance so the call can be chained.
		/// </summary>
		public Result EstimateVelocitiesFromFootResults ()
		{
			this.ReactionStrength = this.FootResults.Left.ReactionStrength + this.FootResults.Right.ReactionStrength;

			return this;
		}

		public override string ToString ()
		{
			return $"WeightSymmetry: { this.WeightSymmetry }, ReactionStrength: {this.ReactionStrength:F2}°/s, Left: { this.FootResults.Left }, Right: { this.FootResults.Right  }";
		}

		public static Result operator + (Result a, Result b)
		{
			return new Result
			{
				FootResults = new SideValues<OneFootResult>
				{
					Left = a.FootResults.Left + b.FootResults.Left,
					Right = a.FootResults.Right + b.FootResults.Right
				},
				WeightSymmetry = a.WeightSymmetry + b.WeightSymmetry,
				ReactionStrength = a.ReactionStrength + b.ReactionStrength
			};
		}

		public static Result operator * (Result a, float multiplier)
		{
			return new Result
			{
				FootResults = new SideValues<OneFootResult>
				{
					Left = a.FootResults.Left * multiplier,
					Right = a.FootResults.Right * multiplier
				},
				WeightSymmetry = a.WeightSymmetry * multiplier,
				ReactionStrength = a.ReactionStrength * multiplier
			};
		}

		public static Result operator / (Result a, float divider)
		{
			return a * (1f / divider);
		}

		/// <summary>
		/// The top-level ReactionStrength is not written here; only the per-foot values appear in
		/// the JSON.
		/// </summary>
		public string ToJson ()
		{
			return System.FormattableString.Invariant ($"{{ \"left\": {this.FootResults.Left.ToJson()}, \"right\": {this.FootResults.Right.ToJson()}, \"weight_symmetry\": {this.WeightSymmetry} }}");
		}
	}
}
