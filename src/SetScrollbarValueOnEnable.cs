/*
 * Each time the object is enabled, waits 0.05 seconds and then sets its Scrollbar's value to 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SetScrollbarValueOnEnable : MonoBehaviour
{
    private Scrollbar scroll;

    void Awake()
    {
        scroll = GetComponent<Scrollbar>();
    }


    void OnEnable()
    {
        StartCoroutine("ScrollUp");
    }

    IEnumerator ScrollUp()
    {
        yield return new WaitForSeconds(0.05f);

        scroll.value = 1;
    }
}
