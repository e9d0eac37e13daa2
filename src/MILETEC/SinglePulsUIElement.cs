using UnityEngine;
using System.Collections;

namespace MILETEC
{
    /// <summary>
    /// Gives a UI element one short pulse: it grows a little and comes back to its own scale.
    /// </summary>
    public class SinglePulsUIElement : MonoBehaviour
    {
        [SerializeField]
        private float pulseScale = 1.2f;

        [SerializeField]
        private float pulseSpeed = 4.0f;

        private Transform pulseTarget;
        private Vector3 baseScale;

        public void DoPulse(Transform t)
        {
            // A pulse still running is ended first, so its element keeps its own scale.
            if (pulseTarget != null)
            {
                pulseTarget.localScale = baseScale;
            }
            pulseTarget = t;
            baseScale = t.localScale;
            StopCoroutine("PulseCoroutine");
            StartCoroutine("PulseCoroutine");
        }

        IEnumerator PulseCoroutine()
        {
            for (float pulseTime = Time.deltaTime * pulseSpeed; pulseTime < 1; pulseTime += Time.deltaTime * pulseSpeed)
            {
                // Grows during the first half of the pulse and shrinks back during the second.
                float grow = pulseTime < 0.5f ? pulseTime * 2 : (1 - pulseTime) * 2;
                pulseTarget.localScale = baseScale * (1 + (pulseScale - 1) * grow);
                yield return null;
            }
            pulseTarget.localScale = baseScale;
            pulseTarget = null;
        }
    }
}
