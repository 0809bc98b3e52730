namespace MCT
{
	using static Virtualis.Device.Platform.StaticVR;
	using Virtualis.Device.Platform.Internal;
	using UnityEngine;

	/// <summary>
	/// Lean angles use Asin of displacement over patientHeight × patientCGEstimation, both in cm.
	/// For example, height 170 gives 93.96 cm, and a displacement of 10 cm gives about 6.1°. A
	/// displacement larger than that product gives NaN.
	/// </summary>
	public static class PlatformInputHandler
	{
		/// <summary>
		/// Patient's center of gravity single axis estimation.
		/// </summary>
		internal const float patientCGEstimation = 0.5527f;

		/// <returns>
		/// Platform Space displacement in centimeters.
		/// </returns>
		public static SideValues<Vector2> GetDisplacements_cm ()
		{
			var platformSpace_cm = PlatformDimensions.singleSensorsCenters;

			// Each CoP axis is halved and then scaled by the sensor-centre spacing. For example,
			// with a spacing of (40, 30), a CoP of (0.5, -1) becomes (10, -15) cm.
			return GetCOPsRelativeSpace ().Map (axis => axis / 2 * platformSpace_cm);
		}


		/// <param name="displacementX">Platform Space X axis displacement in cm</param>
		/// <returns>Patient's lean angle in degrees.</returns>
		public static float GetLeanAngleX (float displacementX, float patientHeight) =>
			Mathf.Asin (displacementX / (patientHeight * patientCGEstimation)) * Mathf.Rad2Deg;

		/// <param name="displacementY">Platform Space Y axis displacement in cm</param>
		/// <returns>Patient's lean angle in degrees.</returns>
		public static float GetLeanAngleY (float displacementY, float patientHeight) =>
			Mathf.Asin ((displacementY + 0.14f * PlatformDimensions.singleSensorsCenters.y) / (patientHeight * patientCGEstimation)) * Mathf.Rad2Deg;

		/// <summary>
		/// This is the same scaling as GetDisplacements_cm, applied to a single CoP value.
		/// </summary>
		public static Vector2 GetDisplacementFromCOP (Vector2 cops) => cops / 2 * PlatformDimensions.singleSensorsCenters;

		/// <returns>
		/// Center of Pressure positions in Platform Space.
		/// </returns>
		public static SideValues<Vector2> GetCOPsRelativeSpace ()
		{
			// The tuple converts to SideValues by position, so the left reading must stay first.
			return (
				(Vector2)StaticVR_Manager.GetRawLeftCoP (),
				(Vector2)StaticVR_Manager.GetRawRightCoP ()
			);
		}

		/// <summary>
		/// Get the "time" <code>r</code> is between <code>a</code> and <code>b</code>
		/// Example: Given a=-1 and b=1, if r=0 return 0.5 if r=-1 return 0 if r=1 return 1
		/// </summary>
		/// <param name="a">Min value</param>
		/// <param name="b">Max value</param>
		/// <param name="r">Given value</param>
		/// <returns>Return time value between 0 and 1</returns>
		private static float InverseLerpUnclamped (float a, float b, float r) => b != a ? (r - a) / (b - a) : 0;
	}
}
