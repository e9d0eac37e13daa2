/*
 * Plain data holder pairing a block's GameObject with its size and mesh.
 */
using UnityEngine;

public class Block
{
    public GameObject blockObject;
    public float width;
    public float height;
    public Mesh mesh;
}
