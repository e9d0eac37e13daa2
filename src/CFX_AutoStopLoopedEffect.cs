using UnityEngine;

[RequireComponent(typeof(ParticleSystem))] 
public class CFX_AutoStopLoopedEffect : MonoBehaviour
{
    public float effectDuration = 2.5f;
    float d;
  
    /// <summary>
    /// The countdown restarts on each enable, so reused effects stop again.
    /// </summary>
    void OnEnable()
    {
        d = effectDuration;
    }

    void Update () 
    {
        // Stops only once per enable. A duration of zero or less never stops the effect.
        if(d > 0)
        {
            d -= Time.deltaTime;
            if(d <= 0)
            {   
                // Passing true also stops child systems. Particles already emitted finish their
                // lifetime.
                GetComponent<ParticleSystem>().Stop(true);
                //Stop lifetime translations
                CFX_Demo_Translate script = gameObject.GetComponent<CFX_Demo_Translate>();
                if(script != null)
                    script.enabled = false;
            }
        }
    } 
}
