/*
 * Holds one foot's reaction metrics together with recorded position and velocity samples, and
 * supports summing and scaling so several results can be averaged. The arithmetic operators act
 * only on the three scalar fields, and the struct they build leaves Positions and Velocities null.
 * ToJson formats with the invariant culture, so decimals always use a dot.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MCT
{
	public struct OneFootResult
	{
		public float ReactionTime;
		public float EndPhaseTime;
		public float ReactionStrength;

		public List<Record<float>> Positions;
		public List<Record<float>> Velocities;

		/// <summary>
		/// A fresh pair of empty lists is built on every access, so callers never share them.
		/// </summary>
		public static OneFootResult Zero { get => new OneFootResult { ReactionTime = 0, ReactionStrength = 0, Positions = new List<Record<float>> (), Velocities = new List<Record<float>> () }; }

		public override string ToString ()
		{
			return $"Result => ReactionTime: {this.ReactionTime}s, ReactionStrength: {this.ReactionStrength}°/s";
		}

		public static OneFootResult operator + (OneFootResult a, OneFootResult b)
		{
			return new OneFootResult { ReactionTime = a.ReactionTime + b.ReactionTime, EndPhaseTime = a.EndPhaseTime + b.EndPhaseTime, ReactionStrength = a.ReactionStrength + b.ReactionStrength };
		}

		public static OneFootResult operator * (OneFootResult a, float multiplier)
		{
			return new OneFootResult { ReactionTime = a.ReactionTime * multiplier, EndPhaseTime = a.EndPhaseTime * multiplier, ReactionStrength = a.ReactionStrength * multiplier };
		}

		public static OneFootResult operator / (OneFootResult a, float divider)
		{
			return a * (1f / divider);
		}

		public string ToJson ()
		{
			return System.FormattableString.Invariant ($"{{ \"reaction_time\": {this.ReactionTime}, \"end_phase_time\": {this.EndPhaseTime}, \"reaction_strength\": {this.ReactionStrength} }}");
		}
	}
}
