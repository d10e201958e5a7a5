/*
 * Edits one faction through a form that BaseForm builds from the faction's runtime type. Both init
 * and every form update raise faction change events for listeners.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JALNERO.Core.Data;
using JALNERO.UI;
using JALNERO.Editors.UI.CommonFormElements.DFScript;
using JALNERO.Editors.Events;

namespace JALNERO.Editors.UI.Faction
{
    public class FactionEditorController : BaseForm
    {
        public Text factionName;

        FactionListController factionsList;
        public Core.Data.Faction faction;

        public ScrollRect scrollRect;

        public void init(FactionListController factionsList, Core.Data.Faction faction)
        {
            this.factionsList = factionsList;
            this.faction = faction;

            // The title shows the slot id; for example, factionId 3 gives "Slot 3".
            factionName.text = "Slot " + faction.factionId;
            setContextData("allFactionData", factionsList.factionEditorManager.factionData);
            setContextData("myFaction", faction);
            createFields();

            scrollRect.content.anchoredPosition = Vector2.zero;

            // Because this fires on init, the faction manager's handler marks the file dirty and
            // revalidates for every editor that is created.
            Service<EditorEvents>.GetInstance().FireEditorFactionDataChange(this.faction);
        }

        public void createFields(List<string> fieldsToHide = null)
        {
            System.Type t = faction.GetType();

            createFormForType(t, faction, fieldsToHide);
        }

        /// <summary>
        /// Reads the form values for the faction's type, writes them into the faction, and then
        /// raises both faction events.
        /// </summary>
        public override void formUpdateHandler()
        {
            base.formUpdateHandler();
            System.Type t = faction.GetType();
            Dictionary<string, object> values = getValuesForType(t);
            applyToGameData(values, faction);
            Debug.Log("Form update");

            Service<EditorEvents>.GetInstance().FireEditorFactionDataChange(faction);
            Service<EditorEvents>.GetInstance().FireFactionChange(faction);
        }
    }
}
