/*
 * Asset listing the LevelItem entries in a set of levels.
 */
using UnityEngine;
namespace MILETEC
{
    [System.Serializable]
    public class LevelTable : ScriptableObject
    {

        public LevelItem[] items;
    }
}
