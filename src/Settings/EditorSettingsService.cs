/*
 * Loads the editor settings when the service is constructed, from editorsettings.json in Unity's
 * persistent data folder; save writes them back to that same file. Without the file, the defaults
 * stay.
 */
using Defective.JSON;
using System.IO;
using UnityEngine;

namespace JALNERO.Editors.Settings
{
    public class EditorSettingsService : Service<EditorSettingsService>
    {
        public EditorSettings editorSettings;

        public EditorSettingsService()
        {
            editorSettings = new EditorSettings();

            string filepath = Application.persistentDataPath + "/" + "editorsettings.json";

            if (File.Exists(filepath))
            {
                string text = File.ReadAllText(filepath);
                JSONObject json = new JSONObject(text);
                // Parses the first entry in the list of the EditorSettings field.
                editorSettings.parse(json.GetField("EditorSettings").list[0]);
            }
        }

        public void save()
        {
            JSONObject json = editorSettings.getJSONObject(false);
            File.WriteAllText(Application.persistentDataPath + "/" + "editorsettings.json", json.ToString());
        }
    }
}
