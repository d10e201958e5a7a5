using JALNERO.Core.Attributes;
using JALNERO.Core.DFScript.Common;
using UnityEngine;

namespace JALNERO.Core.DFScript.Missions.Commands
{
    /// <summary>Shows the player a message: its title and text in a colour, a portrait (sprite) and a voice (audio clip) from the campaign's asset bundle.</summary>
    public class ShowMessage : BaseCommand
    {
        [ExposeInEditor, MapsToParameter, ValidationIsRequiredField, EditorFieldName]
        public string title;

        [ExposeInEditor, MapsToParameter, EditorFieldOptions(EditorFieldOptions.EditorFieldOption.MultiLine)]
        public string text;

        [ExposeInEditor, MapsToParameter]
        public Color colour = Color.white;

        [ExposeInEditor, MapsToParameter]
        public Sprite portrait;

        [ExposeInEditor, MapsToParameter]
        public AudioClip voice;
    }
}
