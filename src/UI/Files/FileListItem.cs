using DFUIUtils;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Files
{
    /// <summary>
    /// One row of the file box: a shortcut folder, the parent folder, a folder or a file (or
    /// asset bundle entry); clicking it hands it to the box.
    /// </summary>
    public class FileListItem : MonoBehaviour
    {
        public enum Kind { Shortcut, Up, Folder, File }

        public Text label;
        public Button button;

        public Kind kind { get; private set; }
        public string entryName { get; private set; }

        /// <summary>
        /// The button and label a scene did not give are made here.
        /// </summary>
        public void init(LoadBoxController loadBox, Kind kind, string entryName, string caption)
        {
            button = button != null ? button : UIFactory.own<Button>(gameObject);
            label = UIFactory.ensure(label, transform, "Label");
            this.kind = kind;
            this.entryName = entryName;
            gameObject.name = caption;
            label.text = caption;
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => loadBox.itemClicked(this));
        }
    }
}
