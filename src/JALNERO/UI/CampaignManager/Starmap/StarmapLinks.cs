using System.Collections.Generic;
using JALNERO.Core.Starmap;
using JALNERO.UI.CampaignManager.Starmap.Views;
using UnityEngine;

namespace JALNERO.UI.CampaignManager.Starmap
{
    /// <summary>
    /// The link lines of a StarmapUI, one per linked pair of systems whichever of the two holds
    /// the link.
    /// </summary>
    public class StarmapLinks
    {
        private readonly StarmapUI starmapUI;
        private readonly List<LinkView> views = new List<LinkView>();

        public StarmapLinks(StarmapUI starmapUI)
        {
            this.starmapUI = starmapUI;
        }

        public LinkView find(StarSystem a, StarSystem b)
        {
            return views.Find(view => view.joins(a, b));
        }

        public List<LinkView> linksOf(StarSystem starSystem)
        {
            return views.FindAll(view => view.joins(starSystem));
        }

        /// <summary>
        /// Removes the line between two systems, if drawn; the systems' links are left as they are.
        /// </summary>
        public void remove(StarSystem a, StarSystem b)
        {
            LinkView view = find(a, b);
            if (view != null)
            {
                views.Remove(view);
                Object.Destroy(view.gameObject);
            }
        }

        /// <summary>
        /// Draws the missing lines of a system's links and removes its lines whose link is gone.
        /// </summary>
        public void sync(StarSystem starSystem)
        {
            foreach (StarSystem other in starSystem.links)
            {
                HubView otherHub = starmapUI.findHub(other);
                if (find(starSystem, other) == null && otherHub != null)
                {
                    LinkView view = UIController.createFromTemplate<LinkView>(starmapUI.linkTemplate.gameObject);
                    view.init(starmapUI.findHub(starSystem), otherHub);
                    views.Add(view);
                }
            }
            foreach (LinkView view in linksOf(starSystem))
            {
                StarSystem other = view.other(starSystem);
                if (!starSystem.links.Contains(other) && !other.links.Contains(starSystem))
                {
                    remove(starSystem, other);
                }
            }
        }

        public void clear()
        {
            foreach (LinkView view in views)
            {
                Object.Destroy(view.gameObject);
            }
            views.Clear();
        }
    }
}
