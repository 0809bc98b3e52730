/*
 * Holds one timed sample of left and right centers of pressure plus weight symmetry, splittable
 * into per-side timed records.
 */
using UnityEngine;

namespace MCT
{
	public struct PatientMoveRecord
	{
		public SideValues<Vector2> COP;
		public float WeightSymmetry;
		public float Time;

		public Record<Vector2> ToCOPLeftRecord () => new Record<Vector2> () { Time = this.Time, Value = this.COP.Left };
		public Record<Vector2> ToCOPRightRecord () => new Record<Vector2> () { Time = this.Time, Value = this.COP.Right };
	}
}
