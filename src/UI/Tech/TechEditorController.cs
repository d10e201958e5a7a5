using JALNERO;
using JALNERO.Core;
using JALNERO.Core.Data;
using JALNERO.Core.Data.Ship;
using JALNERO.Core.GameState;
using JALNERO.UI;
using JALNERO.UI.Animation;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using JALNERO.Core.Data.GameState.StateData;

namespace JALNERO.Editors.UI.Tech
{
    // The edit technology menu UI controller
    public class TechEditorController : MonoBehaviour, IModalView
    {
        ITechRequester techRequester;

        private List<TechFactionData> techFactionData;

        /// <summary>
        /// Maps a dropdown option index to a factionId. Only active factions get options.
        /// </summary>
        private Dictionary<int, int> indexToFactionId = new Dictionary<int, int>();
        public State state;
        private bool allowFactionSelect = true;
        private bool selectSingle = false;
        private bool showExistingTechAsLocked = false;

        [Header("UI elements")]
        public GameObject shipList;
        public GameObject turretList;
        public GameObject moduleList;

        public List<TechUnlockItem> techUnlockItems;

        public TechUnlockItem templateItem;

        public TextPrinter title;

        public Dropdown factionSelector;

        public GameObject doneButton;
        public GameObject cancelButton;

        void Awake()
        {
            if (techUnlockItems == null)
            {
                techUnlockItems = new List<TechUnlockItem>();
            }

            templateItem.gameObject.SetActive(false);
        }

        /** Initialize the editor
         * @param techRequester the object that will be using this dialog and interacting with the resulting UI
         * @param existingTech the list of tech items currently unlocked
         * @param state the serialized game state, this is used to check factions
         * @param titleText the text used for the title in the dialog box
         * @param allowFactionSelect if true show the faction selector, otherwise edit faction 0 without a selector
         * @param selectSingle if true close the editor after one item is selected and then go back to the tech requester object
         * @param showExistingTechAsLocked if true, instead of showing an item as unlocked when it's already unlocked, show it as locked (enables opt out)
         **/
        public void init(ITechRequester techRequester, List<TechFactionData> existingTech, State state, string titleText, bool allowFactionSelect = true, bool selectSingle = false, bool showExistingTechAsLocked = false)
        {
            this.techFactionData = existingTech;
            title.setText(titleText);
            this.techRequester = techRequester;
            this.state = state; // Gets our faction data
            this.selectSingle = selectSingle;
            this.showExistingTechAsLocked = showExistingTechAsLocked;
            this.allowFactionSelect = allowFactionSelect;

            if (allowFactionSelect)
            {
                indexToFactionId.Clear();
                factionSelector.ClearOptions();
                List<string> factionOptions = new List<string>();
                for (int i = 0; i < state.factionStates.factionDataCollection.factions.Count; i++)
                {
                    if (state.factionStates.factionDataCollection.factions[i].active)
                    {
                        factionOptions.Add(state.factionStates.factionDataCollection.factions[i].name);
                        indexToFactionId.Add(factionOptions.Count - 1, state.factionStates.factionDataCollection.factions[i].factionId);
                    }
                }
                factionSelector.gameObject.SetActive(true);
                factionSelector.AddOptions(factionOptions);
                factionSelector.SetValueWithoutNotify(indexToFactionId.First(option => option.Value == state.factionStates.localPlayerFaction.factionId).Key);
                initForFaction(state.factionStates.localPlayerFaction.factionId); // Local player's faction
            }
            else
            {
                // Without the selector, all edits go into faction 0's entry.
                initForFaction(0);
                factionSelector.gameObject.SetActive(false);
            }


            if (selectSingle)
            {
                doneButton.SetActive(false);
                cancelButton.SetActive(true);
            }
            else
            {
                doneButton.SetActive(true);
                cancelButton.SetActive(false);
            }
            gameObject.SetActive(true);
        }

        // When a faction is switched using the faction selector dropdown, use the menu index to select the final factionId and initialize for that factionId
        public void selectFaction(int menuIndex) {
            initForFaction(indexToFactionId[menuIndex]);
        }
        // Initialize for a particular factionId
        public void initForFaction(int factionId) {
            // Old items are destroyed before rebuilding so switching factions never leaves the
            // previous faction's items in the lists.
            for(int i = 0; i < techUnlockItems.Count; i++) {
                Destroy(techUnlockItems[i].gameObject);
            }
            techUnlockItems.Clear();

            List<TechLevelData> techLevelData = null;
            // Find our faction techLevelData list
            for (int i = 0; i < techFactionData.Count; i++) {
                // No break, so if factionId appears more than once, the last matching entry wins.
                if(techFactionData[i].factionId == factionId) {
                    techLevelData = techFactionData[i].levelData;
                }
            }

            // Adds an empty entry for a faction with no data. setLockedStatus only edits existing
            // entries, so without this, unlocking for a new faction would be lost.
            if (techLevelData == null) // No faction data found, we need to create new data
            {
                TechFactionData newFactionData = new TechFactionData();
                newFactionData.factionId = factionId;
                newFactionData.levelData = new List<TechLevelData>();
                techFactionData.Add(newFactionData);
            }

            // Create a list of techs and create a tech unlock item for each one
            List<IGameDataTechUnlock> techList = GameData.globalTechList.Values.ToList();
            for (int i = 0; i < techList.Count; i++) {
                if (techList[i].getVisibleOnTechTree()) {
                    TechUnlockItem techUnlockItem = UIController.createFromTemplate<TechUnlockItem>(templateItem.gameObject, true, true);
                    // The cast throws InvalidCastException if an entry is not a GameDataGlobal.
                    techUnlockItem.init((GameDataGlobal)techList[i], factionId, selectSingle, allowFactionSelect);

                    
                    techUnlockItems.Add(techUnlockItem);
                    // Techs that are not turret, ship or module stay under the template's parent.
                    if (techList[i] is TurretData) {
                        techUnlockItem.transform.SetParent(turretList.transform);
                    } else if (techList[i] is ShipData) {
                        techUnlockItem.transform.SetParent(shipList.transform);
                    } else if (techList[i] is ModuleData) {
                        techUnlockItem.transform.SetParent(moduleList.transform);
                    }
                }
            }
        }

        /// <summary>
        /// With showExistingTechAsLocked the meaning flips: an item listed for the faction reads as
        /// locked, and an unlisted one reads as unlocked. This is what lets the list act as an
        /// opt-out.
        /// </summary>
        public bool isLocked(int factionId, GameDataGlobal item)
        {
            bool isLocked = true;
            
            if (showExistingTechAsLocked)
                isLocked = false;

            for (int i = 0; i < techFactionData.Count; i++)
            {
                if (techFactionData[i].factionId == factionId)
                {
                    for (int j = 0; j < techFactionData[i].levelData.Count; j++)
                    {
                        if (techFactionData[i].levelData[j].techPrefabName == item.prefabName)
                        {
                            Debug.Log("item found");
                            if (showExistingTechAsLocked)
                                isLocked = true;
                            else
                                isLocked = false;
                            Debug.Log("Locked: " + isLocked);
                        }
                    }
                }
            }

            return isLocked;
        }

        // Lock or unlock an item
        public void setLockedStatus(int factionId, GameDataGlobal item, bool lockIt)
        {
            // Locking removes only the last matching entry in each matching faction, so duplicate
            // prefab names leave one behind.
            if (lockIt)
            {
                int foundIndex = -1;
                for (int i = 0; i < techFactionData.Count; i++)
                {
                    if (techFactionData[i].factionId == factionId)
                    {
                        for (int j = 0; j < techFactionData[i].levelData.Count; j++)
                        {
                            if (techFactionData[i].levelData[j].techPrefabName == item.prefabName)
                            {
                                foundIndex = j;
                            }
                        }

                        if (foundIndex != -1)
                        {
                            techFactionData[i].levelData.RemoveAt(foundIndex);
                            foundIndex = -1;
                        }
                    }
                }
            }
            else
            {
                bool found = false;
                for (int i = 0; i < techFactionData.Count; i++)
                {
                    if (techFactionData[i].factionId == factionId)
                    {
                        for (int j = 0; j < techFactionData[i].levelData.Count; j++)
                        {
                            if (techFactionData[i].levelData[j].techPrefabName == item.prefabName)
                            {
                                found = true;
                            }
                        }

                        // found is not reset between factions, so when factionId is duplicated, a
                        // match in an earlier entry stops the add in later ones.
                        if (!found)
                        {
                            TechLevelData newItem = new TechLevelData();
                            newItem.level = 1;
                            newItem.techPrefabName = item.prefabName;
                            techFactionData[i].levelData.Add(newItem);
                            found = false;
                        }
                    }
                }
            }
        }

        // Clicked done, sending data back to the parent that requested it
        public void submitTech()
        {
            // Hands back the same list object passed to init, already edited in place, so the
            // requester sees changes even if it never uses this callback.
            techRequester.recieveTechData(techFactionData);

            gameObject.SetActive(false);
        }

        /// <summary>
        /// Takes a separately built list instead of the edited one, so single-select returns only
        /// the clicked item.
        /// </summary>
        public void submitTechSingle(List<TechFactionData> techFactionData)
        {
            techRequester.recieveTechData(techFactionData);
            gameObject.SetActive(false);
        }

        // IModalView interface methods
        public GameObject getModalGameObject() {
            return gameObject;
        }

        public GameObject getMyGameObject()
        {
            return gameObject;
        }
    }
}
