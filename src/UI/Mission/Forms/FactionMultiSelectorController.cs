/*
 * Lets the user pick several factions. A dropdown offers the factions still available, and each
 * chosen faction appears as a cloned list item with its own remove button. init resolves the
 * stored faction references into Faction objects and builds both views. A FactionChange event, and
 * every add or remove, rebuilds the dropdown and matches the list items to the selection again.
 * getValue turns the selection back into references. Until init has supplied the faction data, the
 * change handler does nothing.
 */
using System.Collections.Generic;
using TMPro;
using JALNERO.Editors.Events;
using JALNERO.Editors.UI.CommonFormElements;
using JALNERO.Editors.UI.Mission.Forms;
using JALNERO.Core.Data;
using JALNERO.UI;
using UnityEngine;
namespace JALNERO.Editors.UI.Mission.Forms
{
    using Faction = JALNERO.Core.Data.Faction;

    public class FactionMultiSelectorController : BaseFormElement
    {
        public TextMeshProUGUI formName;
        public CommonFormElements.Replacements.GBDropdown factionsDropDown;

        /// <summary>
        /// Runs parallel to the dropdown options, shifted by one. Option 0 is the placeholder, so
        /// option k shows dropDownFactions[k - 1].
        /// </summary>
        private List<Faction> dropDownFactions;

        public FactionMultiSelectorListItem factionListItemTemplate;
        /// <summary>
        /// The list items currently shown, one per selected faction once updateSelectedFactionsList
        /// has run.
        /// </summary>
        private List<FactionMultiSelectorListItem> factionList;
        private List<Faction> selectedFactions;
        private FactionData factionData;
        /// <summary>
        /// This faction is never offered in the dropdown.
        /// </summary>
        private Faction myFaction;

        /// <summary>
        /// Every getValue call reuses this list, so a list returned earlier is cleared and refilled
        /// by the next call.
        /// </summary>
        private List<FactionReference> selectedFactionsAsReferences = new List<FactionReference>();

        private void Awake()
        {
            Service<EditorEvents>.GetInstance().FactionChange += updateFactionsListHandler;
            // The template stays hidden; the visible items are clones made by addItemToList.
            factionListItemTemplate.gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            Service<EditorEvents>.GetInstance().FactionChange -= updateFactionsListHandler;
        }

        public void init(FactionData factionData, List<FactionReference> selectedFactionReferences, Faction myFaction)
        {
            this.factionData = factionData;
            this.myFaction = myFaction;
            selectedFactions = new List<Faction>();

            // Each reference is matched by factionId against the known factions. Example:
            // references with ids 3 and 7, while only id 7 exists, give a selection holding just
            // that faction; id 3 is dropped without notice.
            for (int i = 0; i < selectedFactionReferences.Count; i++)
            {
                for (int j = 0; j < factionData.factions.Count; j++)
                {
                    if (factionData.factions[j].factionId == selectedFactionReferences[i].factionId)
                    {
                        selectedFactions.Add(factionData.factions[j]);
                    }
                }
            }

            dropDownFactions = new List<Faction>();
            factionList = new List<FactionMultiSelectorListItem>();

            // Called with null sender and args to build the dropdown and create a list item for
            // each selected faction.
            updateFactionsListHandler(null, null);
        }

        public List<FactionReference> getValue()
        {
            selectedFactionsAsReferences.Clear();

            for (int i = 0; i < selectedFactions.Count; i++)
            {
                FactionReference factRef = new FactionReference();
                factRef.factionId = selectedFactions[i].factionId;
                selectedFactionsAsReferences.Add(factRef);
            }

            return selectedFactionsAsReferences;
        }

        public void updateFactionsListHandler(object sender, JALNERO.Core.Events.Args.EditorEventArgsFaction e)
        {
            // Skips FactionChange events that arrive before init.
            if (factionData != null)
            {
                updateFactionsDropDownList();
                updateSelectedFactionsList();
            }
        }

        public void updateFactionsDropDownList()
        {
            List<Faction> allFactions = factionData.factions;

            List<string> optionLabels = new List<string>();
            optionLabels.Add("<Select>");

            dropDownFactions.Clear();

            // A faction is offered only if it is not selected, is active and is not myFaction.
            // Example: A active, B inactive, C active but selected, D equal to myFaction give the
            // options "<Select>" and "A", with dropDownFactions holding only A.
            for (int i = 0; i < allFactions.Count; i++)
            {
                if (!selectedFactions.Contains(allFactions[i]))
                {
                    if (allFactions[i].active && allFactions[i] != myFaction)
                    {
                        dropDownFactions.Add(allFactions[i]);
                        optionLabels.Add(allFactions[i].name);
                    }
                }
            }

            factionsDropDown.options.Clear();
            factionsDropDown.AddOptions(optionLabels);
            // Goes back to the placeholder. factionOnSelect ignores index 0, so this reset adds no
            // selection.
            factionsDropDown.value = 0;
        }

        public void updateSelectedFactionsList()
        {
            // First drops selections whose faction no longer exists in the faction data, then
            // finds selections that have no list item yet; deleted factions therefore never get a
            // new item.
            List<Faction> toRemove = new List<Faction>();
            for (int i = 0; i < selectedFactions.Count; i++)
            {
                if (!factionData.factions.Contains(selectedFactions[i]))
                {
                    toRemove.Add(selectedFactions[i]);
                }
            }

            for (int i = 0; i < toRemove.Count; i++)
            {
                selectedFactions.Remove(toRemove[i]);
            }

            List<Faction> missionListFactions = new List<Faction>();

            for (int i = 0; i < factionList.Count; i++)
            {
                missionListFactions.Add(factionList[i].faction);
            }

            List<Faction> itemsNotInList = new List<Faction>();

            for (int i = 0; i < selectedFactions.Count; i++)
            {
                if (!missionListFactions.Contains(selectedFactions[i]))
                {
                    itemsNotInList.Add(selectedFactions[i]);
                }
            }

            // The dropped factions are already out of selectedFactions, so these calls mainly
            // destroy their list items and rebuild the dropdown.
            for (int i = 0; i < toRemove.Count; i++)
            {
                removeFactionFromList(toRemove[i]);
            }

            for (int i = 0; i < itemsNotInList.Count; i++)
            {
                addItemToList(itemsNotInList[i]);
            }
        }

        public void factionOnSelect()
        {
            // Option i maps to dropDownFactions[i - 1]. The dropdown is rebuilt before the list so
            // the chosen faction leaves it, and listeners are told last.
            int i = factionsDropDown.value;
            if (i > 0)
            {
                selectedFactions.Add(dropDownFactions[i - 1]);
                updateFactionsDropDownList();
                updateSelectedFactionsList();
                fireValueChangedEvent();
            }
        }

        private void addItemToList(Faction faction)
        {
            GameObject clone = UIController.createFromTemplate(factionListItemTemplate.gameObject, true, true);
            FactionMultiSelectorListItem factionListItem = clone.GetComponent<FactionMultiSelectorListItem>();
            factionList.Add(factionListItem);

            // The item gets this controller so its remove button can call back into
            // removeFactionFromList.
            factionListItem.init(this, faction);
        }

        public void removeFactionFromList(FactionMultiSelectorListItem factionListItem)
        {
            // Removing the faction from the selection and rebuilding the dropdown makes it
            // selectable again. Unity carries out Destroy at the end of the frame.
            factionList.Remove(factionListItem);
            selectedFactions.Remove(factionListItem.faction);
            updateFactionsDropDownList();
            UnityEngine.Object.Destroy(factionListItem.gameObject);
        }

        public void removeFactionFromList(Faction faction)
        {
            FactionMultiSelectorListItem factionListItem = null;

            // Compares by reference; if several items match, the last one is used.
            for (int i = 0; i < factionList.Count; i++)
            {
                if (factionList[i].faction == faction)
                {
                    factionListItem = factionList[i];
                }
            }

            removeFactionFromList(factionListItem);
        }
    }

}
