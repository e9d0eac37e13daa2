/*
 * Stops this particle system and its children a set time after the object is enabled, and turns
 * off any CFX_Demo_Translate on it.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))] 
public class CFX_AutoStopLoopedEffect : MonoBehaviour
{
    public float effectDuration = 2.5f;
    float timeLeft;
  
    void OnEnable()
    {
        // The countdown restarts on each enable, so a reused object runs the effect again.
        timeLeft = effectDuration;
    }

    void Update () 
    {
        if(timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;
            if(timeLeft <= 0)
            {   
                GetComponent<ParticleSystem>().Stop(true);
                //Stop lifetime translations
                CFX_Demo_Translate script = gameObject.GetComponent<CFX_Demo_Translate>();
                if(script != null)
                    script.enabled = false;
            }
        }
    } 
}
