/*
 * Shows one technology as a clickable tile in the tech editor and keeps its lock icon in step with
 * the editor's per-faction unlock lists. init stores the item and faction, asks the editor's
 * isLocked for the starting state, and picks a sprite by the item's concrete type. A click either
 * flips the lock through setLockedStatus and reads the state back, or, in single-select mode,
 * hands only this item back to the editor. The techEditorController field must be assigned before
 * init, since init calls into it at once.
 */
using JALNERO.Core;
using JALNERO.Core.Data;
using JALNERO.Core.Data.GameState;
using JALNERO.Core.Data.Ship;
using JALNERO.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using JALNERO.Core.Data.GameState.StateData;

namespace JALNERO.Editors.UI.Tech
{
    public class TechUnlockItem : MonoBehaviour, IPointerClickHandler
    {
        // UI elements
        public Image icon;
        public Text nameLabel;
        public Text markLevel;
        public GameObject markContainer;
        public GameObject lockedIcon;

        public TechEditorController techEditorController;

        private GameDataGlobal gameData;
        private bool isUnlocked;
        private int techLevel;
        private int factionId;
        private bool selectSingle;
        private bool useFactions = true;

        public void init(GameDataGlobal newGameData, int factionId, bool selectSingle = false, bool useFactions = true)
        {
            this.gameData = newGameData;
            this.factionId = factionId;
            this.selectSingle = selectSingle;
            this.useFactions = useFactions;

            // isLocked can invert its answer when the editor shows existing tech as locked, so
            // this flag follows what the tile displays, not plain list membership.
            isUnlocked = !techEditorController.isLocked(factionId, newGameData);
            updateLockUi();

            // Only turret, ship and module data get a sprite below; any other type keeps the
            // sprite the tile already had.
            nameLabel.text = gameData.displayName;

            // Select the appropriate icon
            if(gameData is TurretData)
            {
                TurretData turret = (TurretData) gameData;
                icon.sprite = turret.largeIcon;
            }
            else if (gameData is ShipData)
            {
                ShipData ship = (ShipData)gameData;
                icon.sprite = ship.renderedSprite;
            }
            else if (gameData is ModuleData)
            {
                ModuleData module = (ModuleData)gameData;
                icon.sprite = module.icon;
            }
        }

        // On clicking the technology, toggle the lock
        public void OnPointerClick(PointerEventData eventData)
        {
            if (!selectSingle) {
                if (isUnlocked)
                {
                    techEditorController.setLockedStatus(factionId, gameData, true);
                    isUnlocked = false;
                }
                else
                {
                    techEditorController.setLockedStatus(factionId, gameData, false);
                    isUnlocked = true;
                }
                // Replaces the value set in the branch above with the editor's own answer after
                // the change, so the icon matches the stored lists.
                isUnlocked = !techEditorController.isLocked(factionId, gameData);
                updateLockUi();
            }
            else
            {
                if (isUnlocked)
                {
                    // Only an unlocked item can be picked; the faction id is not set here and the
                    // level is fixed at 1.
                    techEditorController.submitTechSingle(new List<TechFactionData> { new TechFactionData { levelData = new List<TechLevelData> { new TechLevelData { techPrefabName = gameData.prefabName, level = 1 } } } });
                }
            }
        }

        public void updateLockUi()
        {
            if (isUnlocked)
            {
                lockedIcon.SetActive(false);
            }
            else
            {
                lockedIcon.SetActive(true);
            }
        }
    }
}
