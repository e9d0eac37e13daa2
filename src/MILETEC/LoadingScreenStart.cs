/*
 * Loads the configured scene in the background and shows its progress as a percentage. Activation
 * is held back until the splash screen is gone and three more seconds have passed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

namespace MILETEC
{
	public class LoadingScreenStart : MonoBehaviour
	{
		#region SerializeFields
		[SerializeField]
		public string levelName;
		
		[SerializeField]
		private Text stateText;
		#endregion
		
		private float loadingState;
		
		private AsyncOperation async;

		// Use this for initialization
		void Start ()
		{
			StopCoroutine ("WaitForStart");
			
			async = SceneManager.LoadSceneAsync (levelName);
			// While activation is held back, Unity's progress stops at 0.9, so the text shows 90%
			// until the switch.
			async.allowSceneActivation = false;
			StartCoroutine ("WaitForStart");
		}
	
		// Update is called once per frame
		void Update ()
		{
			loadingState = (async.progress) * 100.0f;
			
			if (loadingState > 100.0f) {
				loadingState = 100.0f;
			}
			
			// Convert.ToInt16 rounds to the nearest value, so 45.6 becomes 46.
			stateText.text = Convert.ToInt16 (loadingState).ToString () + "%";
		}
		
		IEnumerator WaitForStart ()
		{
			async.allowSceneActivation = false;
		
			while (Application.isShowingSplashScreen) {
				yield return null;
			}

			yield return new WaitForSeconds (3.0f);
			
			async.allowSceneActivation = true;
		}
	}
}
