namespace MCT.Database
{
	using UnityEngine;

	/// <summary>
	/// Translation of the platform for one condition: it makes the patient sway by <see cref="SwayAngle"/>.
	/// </summary>
	public class TranslationInfo
	{
		/// <summary>
		/// The six conditions, in the order of the test.
		/// </summary>
		public static readonly TranslationInfo[] Conditions =
		{
			new TranslationInfo { IsForward = false, SwayAngle = 0.7f, Duration = 0.25f },
			new TranslationInfo { IsForward = false, SwayAngle = 1.8f, Duration = 0.30f },
			new TranslationInfo { IsForward = false, SwayAngle = 3.2f, Duration = 0.40f },
			new TranslationInfo { IsForward = true, SwayAngle = 0.7f, Duration = 0.25f },
			new TranslationInfo { IsForward = true, SwayAngle = 1.8f, Duration = 0.30f },
			new TranslationInfo { IsForward = true, SwayAngle = 3.2f, Duration = 0.40f },
		};

		public bool IsForward;

		/// <summary>
		/// Sway angle, in degrees.
		/// </summary>
		public float SwayAngle;

		/// <summary>
		/// Duration of the translation, in seconds.
		/// </summary>
		public float Duration;

		/// <param name="patientHeightCm">Patient's height in cm</param>
		/// <returns>Translation distance in cm.</returns>
		public float GetTranslationCm (float patientHeightCm) =>
			patientHeightCm * PlatformInputHandler.patientCGEstimation * Mathf.Sin (this.SwayAngle * Mathf.Deg2Rad);

		/// <returns>Translation duration in seconds.</returns>
		public float GetTranslationTime () => this.Duration;

		public override string ToString () => $"{(this.IsForward ? "forward" : "backward")} {this.SwayAngle}° in {this.Duration}s";
	}
}
