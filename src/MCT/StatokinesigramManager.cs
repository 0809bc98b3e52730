/*
 * Samples the platform every frame: while recording, it appends each foot's center of pressure and
 * the weight symmetry, stamped with the time since StartRecording. It always refreshes the
 * symmetry indicator and the on-screen pressure markers. When the platform reports inconsistent
 * weight, the indicator and markers are set to zero instead of live values. StartRecording does
 * not clear earlier samples, so ClearRecords must be called to begin a new series.
 */
using MCT.UI;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Virtualis;
using Virtualis.Device.Platform;
using Virtualis.Device.Platform.Internal;

using UnityEngine;

namespace MCT
{
	public class StatokinesigramManager : Singleton<StatokinesigramManager>
	{
		[SerializeField]
		private SymmetryIndicator _symmetryIndicator;

		private List<PatientMoveRecord> _statokinesigramRecords = new List<PatientMoveRecord>();
		private float _startTime;
		private bool _recording;

		public ReadOnlyCollection<PatientMoveRecord> StatokinesigramRecords => this._statokinesigramRecords.AsReadOnly ();

		public void ClearRecords ()
		{
			_statokinesigramRecords.Clear ();
		}

		public void StartRecording ()
		{
			this._startTime = Time.timeSinceLevelLoad;
			this._recording = true;
		}

		public void StopRecording () => this._recording = false;

		private void Update ()
		{
			if (_recording)
			{
				_statokinesigramRecords.Add (new PatientMoveRecord
				{
					COP = (
						(Vector2)StaticVR_Manager.GetLeftCoP (),
						(Vector2)StaticVR_Manager.GetRightCoP ()
					),

					WeightSymmetry = GetWeightSymmetry (),
					Time = Time.timeSinceLevelLoad - this._startTime
				});
			}

			bool isCoherent = StaticVR.HasConsistentWeight ();

			if (this._symmetryIndicator)
			{
				// Uses the newest recorded sample whenever any exist, even after recording stops,
				// and otherwise the live value.
				HandleSymmetryIndicator (_statokinesigramRecords.Count == 0 ? GetWeightSymmetry () : _statokinesigramRecords.Last().WeightSymmetry, isCoherent);
			}

			PlaceLeft (isCoherent);
			PlaceRight (isCoherent);
		}

		public static (float Left, float Right)? GetWeightSymmetryPercentage ()
		{
			if (StaticVR_Manager.GetLeftWeight () is float Left && StaticVR_Manager.GetRightWeight () is float Right)
			{
				float addition = Left + Right;

				return (Left / addition, Right / addition);
			}

			return null;
		}

		public static float GetWeightSymmetry ()
		{
			float Left = StaticVR_Manager.GetLeftWeight () ?? 0;
			float Right = StaticVR_Manager.GetRightWeight () ?? 0;
			float Addition = Left + Right;

			// A zero total, including when both weights are missing, returns 0 instead of dividing
			// by zero.
			if (Addition <= 0) return 0;

			// Maps the right foot's share onto -1..1: left 30 and right 10 give 0.25, hence -0.5,
			// while equal weights give 0.
			return Mathf.Lerp (-1, 1, Right / Addition);
		}

		private void HandleSymmetryIndicator (float symmetry, bool coherent = true)
		{
			// When the weight is incoherent, the shared Symmetry in Variables keeps its last value
			// and only the indicator drops to 0.
			if (!coherent)
			{
				this._symmetryIndicator.Value = 0;
				return;
			}

			PersistentSingleton<Variables>.Instance.Symmetry = symmetry;
			this._symmetryIndicator.Value = symmetry;
		}

		private void PlaceLeft (bool coherent = true)
		{
			// Tagged markers are looked up again every frame, and each receives the live left CoP,
			// or zero when it is missing.
			var leftObjects = GameObject.FindGameObjectsWithTag ("COPLeft");

			if (leftObjects != null)
			{
				var copsLeft = leftObjects.Select (go => go.GetComponent<PlateCOPPlacement> ());

				if (!coherent)
				{
					copsLeft.ForEach (left => left.Set (Vector2.zero));
					return;
				}

				copsLeft.ForEach (left => left.Set (StaticVR_Manager.GetLeftCoP () ?? Vector2.zero));
			}
		}

		private void PlaceRight (bool coherent = true)
		{
			var rightObjects = GameObject.FindGameObjectsWithTag ("COPRight");

			if (rightObjects != null)
			{
				var copsRight = rightObjects.Select (go => go.GetComponent<PlateCOPPlacement> ());

				if (!coherent)
				{
					copsRight.ForEach (right => right.Set (Vector2.zero));
					return;
				}

				copsRight.ForEach (right => right.Set (StaticVR_Manager.GetRightCoP () ?? Vector2.zero));
			}
		}
	}
}
