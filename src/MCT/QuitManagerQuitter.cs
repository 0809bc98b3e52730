/*
 * Quits the application through a public method that a UnityEvent or button can call.
 */
namespace MCT
{
	using UnityEngine;


	public class QuitManagerQuitter : MonoBehaviour
	{
		public void Quit ()
		{
			Application.Quit ();
		}
	}
}
