using System.Collections.Generic;
using System.Linq;
using DFUIUtils;
using JALNERO.Core.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JALNERO.UI.CampaignManager.TechTree
{
    /// <summary>
    /// One item of a TechTreeUI: its label (the tech's prefab name with its states and parents),
    /// a line to each parent item, and clicks and hovering handed to the tree's data displayer.
    /// </summary>
    public class TechTreeUIItem : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public Text label;
        public Image icon;
        public TechTreeItemData techTreeItemData;
        public TechTreeUI techTreeUI;

        public bool researched { get; private set; }
        public bool selected { get; private set; }

        private readonly Dictionary<string, RectTransform> connections = new Dictionary<string, RectTransform>();

        /// <summary>
        /// The icon and label a scene did not give are made here.
        /// </summary>
        public void init(TechTreeUI techTreeUI, TechTreeItemData techTreeItemData)
        {
            icon = icon != null ? icon : UIFactory.own<Image>(gameObject);
            label = UIFactory.ensure(label, transform, "Label");
            this.techTreeUI = techTreeUI;
            this.techTreeItemData = techTreeItemData;
            updateIcon();
        }

        public void updateIcon()
        {
            if (techTreeItemData.isSpacer || techTreeItemData.techReference == null)
            {
                gameObject.name = "Spacer";
                label.text = "(spacer)";
                return;
            }
            gameObject.name = techTreeItemData.techReference.gameDataPrefabName;
            string text = gameObject.name + (researched ? " (researched)" : "") + (selected ? " (selected)" : "");
            if (parentNames().Count > 0)
            {
                text += " <- " + string.Join(", ", parentNames());
            }
            label.text = text;
        }

        public void setResearchedState(bool researched)
        {
            this.researched = researched;
            updateResearchState();
        }

        public void setSelectedState(bool selected)
        {
            this.selected = selected;
            updateIcon();
        }

        /// <summary>
        /// Colours the icon: researched, available (every parent researched) or locked.
        /// </summary>
        public void updateResearchState()
        {
            bool available = parentNames().All(name => techTreeUI.getUiItemForTech(name) == null || techTreeUI.getUiItemForTech(name).researched);
            icon.color = researched ? Color.green : available ? Color.white : Color.gray;
            updateIcon();
        }

        /// <summary>
        /// Adds a line for each parent item that has none and removes the lines of parents no
        /// longer listed or no longer in the tree.
        /// </summary>
        public void createOrRemoveConnections()
        {
            List<string> parents = parentNames();
            foreach (string name in connections.Keys.ToList())
            {
                if (!parents.Contains(name) || techTreeUI.getUiItemForTech(name) == null)
                {
                    Destroy(connections[name].gameObject);
                    connections.Remove(name);
                }
            }
            foreach (string name in parents)
            {
                if (!connections.ContainsKey(name) && techTreeUI.getUiItemForTech(name) != null)
                {
                    Image line = UIFactory.child<Image>(transform, "Connection " + name);
                    line.rectTransform.sizeDelta = new Vector2(0, 2);
                    connections.Add(name, line.rectTransform);
                }
            }
            updateIcon();
        }

        /// <summary>
        /// Lays each line out from this item to its parent item.
        /// </summary>
        public void updateConnections()
        {
            foreach (KeyValuePair<string, RectTransform> connection in connections)
            {
                TechTreeUIItem parent = techTreeUI.getUiItemForTech(connection.Key);
                if (parent != null)
                {
                    UIFactory.placeLine(connection.Value, transform, parent.transform);
                }
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            ITechTreeDataDisplayer displayer = techTreeUI.getDataDisplayer();
            if (displayer == null)
            {
                return;
            }
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                displayer.techTreeItemRightClick(this);
            }
            else
            {
                displayer.techTreeItemClick(this);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            techTreeUI.getDataDisplayer()?.techTreeItemMouseEnter(this);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            techTreeUI.getDataDisplayer()?.techTreeItemMouseExit(this);
        }

        private List<string> parentNames()
        {
            return techTreeItemData.parentItems ?? new List<string>();
        }
    }
}
