using System.Collections.Generic;
using System.Linq;
using DFUIUtils;
using JALNERO.Core.Data;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.UI.CampaignManager.TechTree
{
    /// <summary>
    /// The tech tree view: one row per tree level, holding the items of that level in the order
    /// of the tree's item list, each joined by lines to its parent items. Clicks on items go to
    /// the tree's data displayer.
    /// </summary>
    public class TechTreeUI : MonoBehaviour
    {
        /// <summary>
        /// A row (with a HorizontalLayoutGroup) under the layout root; hidden, cloned per level.
        /// </summary>
        public GameObject techTreeRowTemplate;
        public TechTreeUIItem techTreeItemTemplate;

        public List<GameObject> techTreeRows = new List<GameObject>();
        public Dictionary<TechTreeItemData, TechTreeUIItem> techTreeUiItems = new Dictionary<TechTreeItemData, TechTreeUIItem>();
        public TechTreeData techTreeData;
        /// <summary>
        /// Set when items changed, so the lines between them are redrawn once (LateUpdate).
        /// </summary>
        public bool connectionUpdatePending;

        protected ITechTreeDataDisplayer techTreeDataDisplayer;

        public virtual void Awake()
        {
            ensureTemplates();
        }

        public virtual bool isEditor()
        {
            return false;
        }

        public virtual void init(TechTreeData techTreeData, ITechTreeDataDisplayer techTreeDataDisplayer = null)
        {
            ensureTemplates();
            cleanUp();
            this.techTreeData = techTreeData;
            this.techTreeDataDisplayer = techTreeDataDisplayer;
            syncItems();
        }

        public virtual void updateIcons()
        {
            syncItems();
        }

        /// <summary>
        /// Brings the items in step with the tree data: adds the rows and items it lacks, moves
        /// items whose level changed, orders each row as the data, and removes items gone from it.
        /// </summary>
        private void syncItems()
        {
            List<TechTreeItemData> items = techTreeData.techTreeItems;
            foreach (TechTreeItemData gone in techTreeUiItems.Keys.Where(item => !items.Contains(item)).ToList())
            {
                Destroy(techTreeUiItems[gone].gameObject);
                techTreeUiItems.Remove(gone);
            }
            while (items.Count > 0 && techTreeRows.Count <= items.Max(item => item.treeLevel))
            {
                addRow();
            }
            Dictionary<int, int> placesInRow = new Dictionary<int, int>();
            foreach (TechTreeItemData item in items)
            {
                TechTreeUIItem uiItem;
                if (!techTreeUiItems.TryGetValue(item, out uiItem))
                {
                    uiItem = UIController.createFromTemplate<TechTreeUIItem>(techTreeItemTemplate.gameObject);
                    uiItem.init(this, item);
                    techTreeUiItems.Add(item, uiItem);
                }
                Transform row = techTreeRows[item.treeLevel].transform;
                if (uiItem.transform.parent != row)
                {
                    uiItem.transform.SetParent(row, false);
                }
                placesInRow.TryGetValue(item.treeLevel, out int place);
                uiItem.transform.SetSiblingIndex(place);
                placesInRow[item.treeLevel] = place + 1;
                uiItem.updateIcon();
            }
            updateSelectedStates();
            connectionUpdatePending = true;
        }

        protected virtual GameObject addRow()
        {
            GameObject row = UIController.createFromTemplate(techTreeRowTemplate);
            row.name = "Row " + techTreeRows.Count;
            techTreeRows.Add(row);
            return row;
        }

        public void cleanUp()
        {
            foreach (TechTreeUIItem uiItem in techTreeUiItems.Values)
            {
                Destroy(uiItem.gameObject);
            }
            foreach (GameObject row in techTreeRows)
            {
                Destroy(row);
            }
            techTreeUiItems.Clear();
            techTreeRows.Clear();
        }

        public void updateSelectedStates()
        {
            TechTreeItemData selected = techTreeDataDisplayer?.getSelectedItemData();
            foreach (TechTreeUIItem uiItem in techTreeUiItems.Values)
            {
                uiItem.setSelectedState(selected != null && uiItem.techTreeItemData == selected);
            }
        }

        /// <summary>
        /// The item of a tech, found by its prefab name; null when the tree has none.
        /// </summary>
        public TechTreeUIItem getUiItemForTech(string prefabName)
        {
            return techTreeUiItems.Values.FirstOrDefault(uiItem => uiItem.techTreeItemData.techReference != null
                && uiItem.techTreeItemData.techReference.gameDataPrefabName == prefabName);
        }

        public ITechTreeDataDisplayer getDataDisplayer()
        {
            return techTreeDataDisplayer;
        }

        private void ensureTemplates()
        {
            if (techTreeRowTemplate == null)
            {
                techTreeRowTemplate = UIFactory.child<HorizontalLayoutGroup>(UIFactory.node(transform, "Rows"), "Row").gameObject;
            }
            if (techTreeItemTemplate == null)
            {
                techTreeItemTemplate = UIFactory.child<TechTreeUIItem>(transform, "Tech");
            }
            techTreeRowTemplate.SetActive(false);
            techTreeItemTemplate.gameObject.SetActive(false);
        }
    }
}
