using System.Collections.Generic;
using UnityEngine;

namespace JALNERO.UI.Widgets.Tabs
{
    /// <summary>
    /// A row of tabs of which one is open: opening a tab shows its panel and hides the others'.
    /// The tabs are the TabButtons under the group when none are listed.
    /// </summary>
    public class TabButtonGroup : MonoBehaviour
    {
        public List<TabButton> tabs = new List<TabButton>();

        public string activeTab { get; private set; }

        /// <summary>
        /// An unknown name is logged and leaves the tabs as they are.
        /// </summary>
        public void activateTab(string tabName)
        {
            if (tabs.Count == 0)
            {
                tabs.AddRange(GetComponentsInChildren<TabButton>(true));
            }
            if (!tabs.Exists(tab => tab.getTabName() == tabName))
            {
                Debug.LogWarning("No tab named " + tabName);
                return;
            }
            activeTab = tabName;
            foreach (TabButton tab in tabs)
            {
                tab.setActive(tab.getTabName() == tabName);
            }
        }
    }
}
