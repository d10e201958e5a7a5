using DFUIUtils;
using JALNERO.Core.Starmap;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace JALNERO.UI.CampaignManager.Starmap.Views
{
    /// <summary>
    /// The hub of one star system on a StarmapUI: placed at the system's coordinates, labelled
    /// with its name and marks, and handing clicks and hovering to the StarmapUI.
    /// </summary>
    public class HubView : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public Text nameLabel;
        public Image image;
        public StarSystem starSystem;
        public StarmapUI starmapUI;

        /// <summary>
        /// The image and label a scene did not give are made here (the view may be built while
        /// hidden, so before Awake).
        /// </summary>
        public void init(StarmapUI starmapUI, StarSystem starSystem)
        {
            image = image != null ? image : UIFactory.own<Image>(gameObject);
            nameLabel = UIFactory.ensure(nameLabel, transform, "Name");
            this.starmapUI = starmapUI;
            this.starSystem = starSystem;
            gameObject.name = "Hub " + starSystem.refName;
            updateState();
        }

        /// <summary>
        /// Redraws place, label and colour from the system: the label adds (start), (selected),
        /// (hidden) when not visible on the star map, and the mission in mission mode.
        /// </summary>
        public void updateState()
        {
            ((RectTransform)transform).anchoredPosition = starSystem.coords * starmapUI.mapScale;
            string label = starSystem.name;
            if (starmapUI.starMapObject != null && starmapUI.starMapObject.startingSystem == starSystem)
            {
                label += " (start)";
            }
            if (starmapUI.isHighlighted(starSystem))
            {
                label += " (selected)";
            }
            if (!starSystem.isVisibleOnStarmap)
            {
                label += " (hidden)";
            }
            if (starmapUI.mode == StarmapUI.Mode.mission && starSystem.missionData != null)
            {
                label += " [" + starSystem.missionData.refName + "]";
            }
            nameLabel.text = label;
            image.color = starmapUI.isHighlighted(starSystem) ? Color.yellow : starSystem.isUsable ? Color.white : Color.gray;
        }

        public void updateLinkLines()
        {
            foreach (LinkView link in starmapUI.links.linksOf(starSystem))
            {
                link.updateLine();
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                starmapUI.hubSecondaryAction(this);
            }
            else
            {
                starmapUI.hubPrimaryAction(this);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            starmapUI.hubPointerEnter(this);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            starmapUI.hubPointerExit(this);
        }
    }
}
