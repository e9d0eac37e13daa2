// Stand-in for the effects pack's demo script that moves an effect along a direction while enabled.
using UnityEngine;

public class CFX_Demo_Translate : MonoBehaviour
{
    public float speed = 1f;
    public Vector3 direction = new Vector3(0, 0, 1);

    void Update()
    {
        transform.position += direction.normalized * speed * Time.deltaTime;
    }
}
