using UnityEngine;
using System.Collections;

namespace MILETEC
{
    /// <summary>
    /// Shakes the camera it sits on for a while and then puts it back where it was.
    /// </summary>
    public class CameraShake : MonoBehaviour
    {
        [SerializeField]
        private float shakeAmount = 0.2f;

        private float shakeTime;
        private Vector3 restPosition;
        private bool shaking;

        public void Shake(float time)
        {
            // A shake started while another runs keeps the first rest position, so the camera
            // always ends where it began.
            if (!shaking)
            {
                restPosition = transform.localPosition;
            }
            shakeTime = time;
            StopCoroutine("ShakeCoroutine");
            StartCoroutine("ShakeCoroutine");
        }

        IEnumerator ShakeCoroutine()
        {
            shaking = true;
            while (shakeTime > 0)
            {
                transform.localPosition = restPosition + new Vector3(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount), 0);
                shakeTime -= Time.deltaTime;
                yield return null;
            }
            transform.localPosition = restPosition;
            shaking = false;
        }
    }
}
