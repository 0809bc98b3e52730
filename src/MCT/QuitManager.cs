/*
 * Keeps one persistent instance that intercepts quit requests through Application.wantsToQuit, and
 * pressing Escape requests a quit. On the last scene in the build settings, the first intercepted
 * request disables the listed behaviours and pushes parameters, a composite score and results to
 * the patient manager. The quit is always allowed to go ahead.
 */
namespace MCT
{
	using System.Collections.Generic;
	using System.IO;

	using UnityEngine;
	using UnityEngine.Events;
	using UnityEngine.SceneManagement;

	using Virtualis;
	using Virtualis.PatientManager;

	using DG.Tweening;

	public class QuitManager : MonoBehaviour
	{
		[SerializeField, Tooltip ("Game objects to disable when the user wants to quit.")]
		private List<MonoBehaviour> _behavioursToDisableOnQuit = new List<MonoBehaviour>();

		private bool _isGPLockFound;
		private bool _imagesAreSaved = false;
		private static QuitManager _instance;
		public static QuitManager Instance => _instance;
		public UnityEvent BeforeApplicationQuit;

		/// <summary>
		/// Dirty singleton. Only one instance should be active.
		/// </summary>
		private void Awake ()
		{
			// A later duplicate hands its behaviour list to the surviving instance, so the list
			// follows the newest scene, then destroys itself.
			if (_instance != null)
			{
				_instance._behavioursToDisableOnQuit = this._behavioursToDisableOnQuit;
				Destroy (this.gameObject);
			}
			else
			{
				// Only the surviving instance subscribes, so each quit request runs WantsToQuit
				// once.
				Application.wantsToQuit += WantsToQuit;
				DontDestroyOnLoad (this.gameObject);
				_instance = this;
			}
		}

		private void Start ()
		{
			// Looks for a lock file in the folder above the data directory.
			_isGPLockFound = File.Exists (Application.dataPath + "/../gp.lock");
		}

		private void Update ()
		{
			if (Input.GetKeyDown (KeyCode.Escape))
				Quit ();
		}

		public void Quit ()
		{
			Debug.Log ("ApplicationQuit : Quit triggered");
			Application.Quit ();
		}

		private void GoToMenu ()
		{
			DOTween.KillAll (false);
			SceneManager.LoadScene (0);
		}

		private bool isExerciseScene ()
		{
			// True only when the active scene is the last one built, e.g. build index 2 with three
			// scenes.
			return SceneManager.GetActiveScene ().buildIndex == SceneManager.sceneCountInBuildSettings - 1;
		}

		/// <summary>
		/// User tries to quit the application, did we complete each task.
		/// See https://docs.unity3d.com/ScriptReference/Application-wantsToQuit.html.
		/// </summary>
		private bool WantsToQuit ()
		{
			if (!isExerciseScene ())
				return true; // If we are not on the exercise scene, don't stop the app.

			Debug.Log ($"{this.GetType ().Name}::WantsToQuit ({ this._behavioursToDisableOnQuit.Count })");

			this._behavioursToDisableOnQuit.ForEach (behaviour =>
			{
				behaviour.enabled = false;

				Debug.Log (behaviour.GetType ().Name + " disabled");
			});

			if (!_imagesAreSaved)
			{
				Debug.Log ("Trying to save images.");

				PatientManager.Communication.UpdateAllParameters ();
				PersistentSingleton<Variables>.Instance.ComputeAndSetCompositeScore();
				PatientManager.Communication.UpdateAllResults ();

				Debug.LogError ("Output not implemented");

				// The flag stops a repeated quit request from sending parameters and results
				// again.
				this._imagesAreSaved = true;

				return true;
			}

			return true;
		}
	}
}
