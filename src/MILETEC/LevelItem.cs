/*
 * An empty asset type that LevelTable holds in its item list.
 */
using UnityEngine;

namespace MILETEC
{
    [System.Serializable]
    public class LevelItem : ScriptableObject
    {

    }
}
