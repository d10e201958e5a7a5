using JALNERO.Core.Attributes;
using JALNERO.Core.Data;
using JALNERO.Core.DFScript.Common;
using UnityEngine;

namespace JALNERO.Core.DFScript.Missions.Commands
{
    /// <summary>Places an item group's ships at a point of the mission map, facing rotation (Euler angles).</summary>
    [EditorFunction("Select on map", "selectSpawn")]
    public class SpawnItemGroupAtPosition : BaseCommand
    {
        [ExposeInEditor, MapsToParameter, ValidationIsRequiredField, EditorFieldName]
        public ItemGroupData itemGroup;

        [ExposeInEditor, MapsToParameter]
        public Vector3 position;

        [ExposeInEditor, MapsToParameter]
        public Vector3 rotation;
    }
}
