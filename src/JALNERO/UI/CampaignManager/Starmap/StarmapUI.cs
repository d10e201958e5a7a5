using System.Collections.Generic;
using DFUIUtils;
using JALNERO.Core.Data;
using JALNERO.Core.GameState;
using JALNERO.Core.Starmap;
using JALNERO.UI.CampaignManager.Starmap.Views;
using JALNERO.UI.Common.Starmap;
using UnityEngine;

namespace JALNERO.UI.CampaignManager.Starmap
{
    /// <summary>
    /// The star map view of the editors: one hub per star system of the state's map, placed at
    /// its coordinates, and one line per link. A click on a hub goes to the panel that displays
    /// the hub data, as its primary action; a right click as its secondary action.
    /// </summary>
    public class StarmapUI : MonoBehaviour
    {
        /// <summary>
        /// editor: the map as edited; mission: the same, with each hub naming its mission.
        /// </summary>
        public enum Mode { editor, mission }

        /// <summary>
        /// The IHubDataDisplayer receiving the hub actions; when unset, the first one above this
        /// object.
        /// </summary>
        public MonoBehaviour hubDataDisplayer;
        public HubView hubTemplate;
        public LinkView linkTemplate;
        /// <summary>
        /// View units per map unit.
        /// </summary>
        public float mapScale = 1;

        public StarMap starMapObject;
        public StarmapLinks links;

        public Mode mode { get; private set; }

        private readonly Dictionary<StarSystem, HubView> hubs = new Dictionary<StarSystem, HubView>();
        private StarSystem highlighted;

        /// <summary>
        /// Rebuilds every hub and link from the state's star map.
        /// </summary>
        public void init(State state, Mode mode)
        {
            ensureTemplates();
            this.mode = mode;
            clear();
            starMapObject = state.starMap;
            if (starMapObject == null)
            {
                return;
            }
            foreach (StarSystem starSystem in starMapObject.starSystems)
            {
                addHub(starSystem);
            }
            foreach (StarSystem starSystem in starMapObject.starSystems)
            {
                links.sync(starSystem);
            }
        }

        /// <summary>
        /// The editors show the whole map, whatever the faction has explored (the launcher marks
        /// every system explored); this redraws each hub, which marks the systems that are hidden
        /// from the star map.
        /// </summary>
        public void updateVisiblityUI(Faction faction)
        {
            refreshHubs();
        }

        /// <summary>
        /// Redraws a system after it changed: its hub (made if the system is new) and its links.
        /// </summary>
        public void updateStarSystem(StarSystem starSystem)
        {
            ensureTemplates();
            HubView hub = findHub(starSystem);
            if (hub == null)
            {
                hub = addHub(starSystem);
            }
            links.sync(starSystem);
            hub.updateState();
            hub.updateLinkLines();
        }

        public HubView findHub(StarSystem starSystem)
        {
            HubView hub;
            return starSystem != null && hubs.TryGetValue(starSystem, out hub) ? hub : null;
        }

        /// <summary>
        /// Marks the system's hub as the selected one; null clears the mark.
        /// </summary>
        public void highlightStarSystem(StarSystem starSystem)
        {
            highlighted = starSystem;
            refreshHubs();
        }

        public bool isHighlighted(StarSystem starSystem)
        {
            return starSystem == highlighted;
        }

        public void hubPrimaryAction(HubView hub)
        {
            getDisplayer()?.PrimaryAction(hub.starSystem);
        }

        public void hubSecondaryAction(HubView hub)
        {
            getDisplayer()?.secondaryAction(hub.starSystem);
        }

        public void hubPointerEnter(HubView hub)
        {
            getDisplayer()?.PointerEnterHub(hub.starSystem);
        }

        public void hubPointerExit(HubView hub)
        {
            getDisplayer()?.PointerExitHub(hub.starSystem);
        }

        private IHubDataDisplayer getDisplayer()
        {
            IHubDataDisplayer displayer = hubDataDisplayer as IHubDataDisplayer;
            return displayer != null ? displayer : GetComponentInParent<IHubDataDisplayer>();
        }

        private HubView addHub(StarSystem starSystem)
        {
            HubView hub = UIController.createFromTemplate<HubView>(hubTemplate.gameObject);
            hubs[starSystem] = hub;
            hub.init(this, starSystem);
            return hub;
        }

        private void refreshHubs()
        {
            foreach (HubView hub in hubs.Values)
            {
                hub.updateState();
            }
        }

        private void clear()
        {
            foreach (HubView hub in hubs.Values)
            {
                Destroy(hub.gameObject);
            }
            hubs.Clear();
            links.clear();
            highlighted = null;
        }

        /// <summary>
        /// The scene may give the templates; else they are made here, links drawn under hubs.
        /// </summary>
        private void ensureTemplates()
        {
            if (linkTemplate == null)
            {
                linkTemplate = UIFactory.child<LinkView>(UIFactory.node(transform, "Links"), "Link");
            }
            if (hubTemplate == null)
            {
                hubTemplate = UIFactory.child<HubView>(UIFactory.node(transform, "Hubs"), "Hub");
            }
            linkTemplate.gameObject.SetActive(false);
            hubTemplate.gameObject.SetActive(false);
            if (links == null)
            {
                links = new StarmapLinks(this);
            }
        }
    }
}
