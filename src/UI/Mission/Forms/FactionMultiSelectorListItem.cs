/*
 * Shows one selected faction inside the multi-selector and lets the user remove it. init links the
 * item to its controller and its faction. remove hands the item to the controller, which updates
 * its lists and destroys this object, and then the controller's value-changed event fires. The
 * item also listens for FactionChange and refreshes its label when the changed faction is the same
 * object as its own.
 */
using JALNERO.Core.Data;
using JALNERO.Editors.Events;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.Forms
{
    using Faction = JALNERO.Core.Data.Faction;

    public class FactionMultiSelectorListItem : MonoBehaviour
    {
        public Faction faction;
        public TextMeshProUGUI factionName;
        public FactionMultiSelectorController listController;

        private void Awake()
        {
            Service<EditorEvents>.GetInstance().FactionChange += updateFactionListHandler;
        }

        private void OnDestroy()
        {
            Service<EditorEvents>.GetInstance().FactionChange -= updateFactionListHandler;
        }

        public void init(FactionMultiSelectorController newController, Faction newFaction)
        {
            listController = newController;
            faction = newFaction;
            factionName.text = newFaction.name;
        }

        public void remove()
        {
            listController.removeFactionFromList(this);
            listController.fireValueChangedEvent();
        }

        public void updateFactionListHandler(object sender, JALNERO.Core.Events.Args.EditorEventArgsFaction e)
        {
            if (e.factionData == faction)
            {
                factionName.text = faction.name;
            }
        }
    }
}
