/*
 * Draws one starmap link as a thin line between two hub views, labelled with both systems' names.
 * init must run first, since joins, other and updateLine read the from and to it sets and throw
 * NullReferenceException before it.
 */
using DFUIUtils;
using JALNERO.Core.Starmap;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.UI.CampaignManager.Starmap.Views
{
    /// <summary>
    /// The line of a link between two hubs, labelled with the two systems' names.
    /// </summary>
    public class LinkView : MonoBehaviour
    {
        public Text label;
        public Image line;
        [System.NonSerialized]
        public HubView from;
        [System.NonSerialized]
        public HubView to;

        public void init(HubView from, HubView to)
        {
            // An Image set in the inspector is kept; UIFactory.own is asked for one only when none
            // is set.
            line = line != null ? line : UIFactory.own<Image>(gameObject);
            label = UIFactory.ensure(label, transform, "Label");
            RectTransform rect = (RectTransform)transform;
            // Height 2, width unchanged.
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, 2);
            this.from = from;
            this.to = to;
            gameObject.name = "Link " + from.starSystem.refName + " - " + to.starSystem.refName;
            updateLine();
        }

        public bool joins(StarSystem starSystem)
        {
            return from.starSystem == starSystem || to.starSystem == starSystem;
        }

        public bool joins(StarSystem a, StarSystem b)
        {
            // Order does not matter: a link from A to B also matches (B, A).
            return from.starSystem == a && to.starSystem == b || from.starSystem == b && to.starSystem == a;
        }

        public StarSystem other(StarSystem starSystem)
        {
            // Gives from's system for any star system that is neither end, not only for the to
            // end.
            return from.starSystem == starSystem ? to.starSystem : from.starSystem;
        }

        public void updateLine()
        {
            label.text = from.starSystem.name + " - " + to.starSystem.name;
            UIFactory.placeLine((RectTransform)transform, from.transform, to.transform);
        }
    }
}
