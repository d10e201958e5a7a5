using UnityEngine;

namespace DF.Export.UnitPrefab
{
    /// <summary>Marks the root of a unit's model (a ship): clicks on any part of it are traced back to this object.</summary>
    public class UnitPrefabInfo : MonoBehaviour
    {
    }
}
