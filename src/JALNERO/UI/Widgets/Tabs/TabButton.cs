using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.UI.Widgets.Tabs
{
    /// <summary>
    /// One tab of a TabButtonGroup: its name (the object's name when none is set), the button
    /// that opens it and the panel it shows.
    /// </summary>
    public class TabButton : MonoBehaviour
    {
        public string tabName;
        public GameObject panel;
        public Button button;
        public TabButtonGroup group;

        public bool isActive { get; private set; }

        private void Awake()
        {
            if (group == null)
            {
                group = GetComponentInParent<TabButtonGroup>();
            }
            if (button == null)
            {
                button = GetComponent<Button>();
            }
            if (button != null && group != null)
            {
                button.onClick.AddListener(() => group.activateTab(getTabName()));
            }
        }

        public string getTabName()
        {
            return string.IsNullOrEmpty(tabName) ? gameObject.name : tabName;
        }

        public void setActive(bool active)
        {
            isActive = active;
            if (panel != null)
            {
                panel.SetActive(active);
            }
        }
    }
}
