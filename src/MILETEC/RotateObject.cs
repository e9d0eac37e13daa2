using UnityEngine;

namespace MILETEC
{
	public class RotateObject : MonoBehaviour
	{
		[SerializeField]
		private float rotateSpeed;
		
		[SerializeField]
		private Vector3 rotateDirection;
	
		// Use this for initialization
		void Awake ()
		{
			// Normalizing keeps the rotation rate equal to rotateSpeed degrees per second whatever
			// the length of the vector set in the Inspector.
			this.rotateDirection.Normalize ();
		}
	
		// Update is called once per frame
		void Update ()
		{
			this.transform.Rotate (rotateDirection * Time.smoothDeltaTime * rotateSpeed);
		}
	}
}
