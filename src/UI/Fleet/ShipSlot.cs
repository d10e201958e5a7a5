/*
 * Drives one ship slot: init stores the slot and ship, fills the dropdown from getOptions and
 * preselects what the ship preset mounts there. Dropdown entries and optionObjects share indices,
 * with entry 0 being Default and backed by null. Every choice, from the preset or from
 * dropDownChangeHandler, passes through selectOption, which updates the icon and placeholders and
 * writes the mount or clear into the ship. init must run first, since slot and ship are only set
 * there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JALNERO.Core;
using JALNERO.Core.Data;
using JALNERO.Core.Data.Ship;

namespace JALNERO.Editors.UI.Fleet
{

	public class ShipSlot : MonoBehaviour
	{
		 public Image icon;
		 public GameObject noTurret;
		 public GameObject noModule;
		 private ShipData.Slot slot;
		 private Ship ship;
		 public Dropdown slotOptions;
		 /// <summary>
		 /// Same indices as slotOptions entries: 0 is null for Default, and i holds the data shown
		 /// as entry i.
		 /// </summary>
		 public List<GameDataGlobal> optionObjects;
		 public void init(ShipData.Slot slot, Ship ship) {
			this.slot = slot;
			this.ship = ship;
			var options = getOptions();
			var listOptions = new List<string>();
			optionObjects = new List<GameDataGlobal>(options);
			listOptions.Add("Default");
			string defaultValue = "";
			// The preset lookup runs inside this loop, so with no real options defaultValue stays
			// empty and the slot starts cleared.
			for (int i = 0; i < options.Count; i++){
			    // Index 0 is the null placeholder already shown as Default.
			    if (0 == i) continue;
			    if (slot.subsystemType == SubsystemTypes.subsystem_turret) {
			        listOptions.Add(options[i].displayName);
			        // Scans the preset for an entry on this port; the last match wins, and every
			        // pass finds the same value.
			        for (int j = 0; j < ship.getShipPresetData().turrets.Count; j++){
			            if (ship.getShipPresetData().turrets[j].port == slot.slotId) {
			                defaultValue = ship.getShipPresetData().turrets[j].turretPrefabName;
			            }
			        }
			    }else if (slot.subsystemType == SubsystemTypes.subsystem_module) {
			        listOptions.Add(options[i].displayName);
			        for (int j = 0; j < ship.getShipPresetData().modules.Count; j++){
			            if (ship.getShipPresetData().modules[j].port == slot.slotId) {
			                defaultValue = ship.getShipPresetData().modules[j].modulePrefabName;
			            }
			        }
			    }else if (slot.subsystemType == SubsystemTypes.subsystem_fighter) {
			        listOptions.Add(options[i].displayName);
			        for (int j = 0; j < ship.getShipPresetData().fighters.Count; j++){
			            // Fighters match on hangarSlot rather than port.
			            if (ship.getShipPresetData().fighters[j].hangarSlot == slot.slotId) {
			                defaultValue = ship.getShipPresetData().fighters[j].fighterPrefabName;
			            }
			        }
			    }
			}
			
			slotOptions.AddOptions (listOptions);
			
			setStartingOption(defaultValue);
		}

		private void setStartingOption(string optionToSelect){
		    // An empty name means the preset mounts nothing here.
		    if (optionToSelect != "") {
		        selectOption(optionToSelect);
		        if (slot.subsystemType == SubsystemTypes.subsystem_turret) {
		            // Turns the prefab name back into a dropdown index by finding the same data
		            // object in optionObjects.
		            slotOptions.value = optionObjects.IndexOf(GameDataGlobal.find<TurretData>(optionToSelect));
		        }else if (slot.subsystemType == SubsystemTypes.subsystem_module) {
		            slotOptions.value = optionObjects.IndexOf(GameDataGlobal.find<ModuleData>(optionToSelect));
		        }else if (slot.subsystemType == SubsystemTypes.subsystem_fighter) {
		            slotOptions.value = optionObjects.IndexOf(GameDataGlobal.find<ShipData>(optionToSelect));
		        }
		    }else{
		        selectOption("");
		    }
		}
		public void dropDownChangeHandler(int optionId){
			// Entry 0 is Default and clears the slot; for example, optionId 2 selects the prefab
			// of optionObjects[2], the second listed item.
			if (optionId > 0){
				Debug.Log(optionId);
				selectOption(optionObjects[optionId].prefabName);
			}else{
				selectOption("");
			}
		}

		public void selectOption(string prefabName) {
		    // Non-empty: show the icon, hide both placeholders, take the sprite from the looked-up
		    // data and mount the prefab on the ship.
		    if (prefabName != "") {
		        this.icon.gameObject.SetActive(true);
                noModule.SetActive(false);
                noTurret.SetActive(false);
		        if (slot.subsystemType == SubsystemTypes.subsystem_turret) {
		            var turretData = GameDataGlobal.find<TurretData>(prefabName);
                    this.icon.sprite = turretData.largeIcon;
		            ship.setTurret(slot.slotId, prefabName);
		        }else if (slot.subsystemType == SubsystemTypes.subsystem_module) {
		            var moduleData = GameDataGlobal.find<ModuleData>(prefabName);
                    this.icon.sprite = moduleData.icon;
		            ship.setModule(slot.slotId, prefabName);
		        }else if (slot.subsystemType == SubsystemTypes.subsystem_fighter) {
                    var shipData = GameDataGlobal.find<ShipData>(prefabName);
                    this.icon.sprite = shipData.renderedSprite;
                    ship.setFighter(slot.slotId, prefabName);
		        }
		    }else{
                // Empty: hide the icon, show the placeholder matching the slot type (none for
                // fighters) and clear the ship slot.
                this.icon.gameObject.SetActive(false);
		        if (slot.subsystemType == SubsystemTypes.subsystem_turret) {
		            noModule.SetActive(false);
                    noTurret.SetActive(true);
		            ship.clearTurret(slot.slotId);
		        }else if (slot.subsystemType == SubsystemTypes.subsystem_module) {
		            noModule.SetActive(true);
                    noTurret.SetActive(false);
		            ship.clearModule(slot.slotId);
		        }else if (slot.subsystemType == SubsystemTypes.subsystem_fighter) {
                    noModule.SetActive(false);
                    noTurret.SetActive(false);
                    ship.clearFighter(slot.slotId);
		        }
		    }
		}

		public List<GameDataGlobal> getOptions() {
		    List<GameDataGlobal> optionObjects = new List<GameDataGlobal>();
		    List<PortSizes> portSizes = new List<PortSizes>();
		    int portSize = (int) slot.portSize;

		    // Null head keeps index 0 aligned with the Default entry.
		    optionObjects.Add(null);

		    if (slot.subsystemType == SubsystemTypes.subsystem_turret) {
                foreach(PortSizes bySize in Enum.GetValues(typeof(PortSizes))) {
                    // A slot takes every size whose integer value is not above its own, except
                    // point_defense; a size-2 slot accepts sizes valued 2 or lower.
                    if (((int) bySize) <= portSize && bySize != PortSizes.point_defense) {
                        portSizes.Add(bySize);
                    }
                }

                foreach(var child in TurretData.list) {
                    if (portSizes.Contains(child.Value.portSize)) {
                        optionObjects.Add(child.Value);
                    }
                }
		    }else if (slot.subsystemType == SubsystemTypes.subsystem_module) {
		        foreach(var child in ModuleData.list){
    				// Modules qualify when their type is in the slot's allowed list.
    				if (slot.portModuleType.Contains(child.Value.moduleType)){
    					optionObjects.Add(child.Value);
    				}
    			}
		    }else if (slot.subsystemType == SubsystemTypes.subsystem_fighter) {
                foreach(var child in ShipData.list){
    				// Fighter slots list every ship of the Fighter weight class.
    				if (child.Value.weightClass == WeightClass.Fighter){
    					optionObjects.Add(child.Value);
    				}
    			}
		    }
		    return optionObjects;
		}

	}
}
