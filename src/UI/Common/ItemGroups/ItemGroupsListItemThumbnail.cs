/*
 * Fills one thumbnail for an item: it finds the ShipData named by the item's shipPrefabName in
 * GameDataGlobal, shows that ship's rendered sprite and writes the item's count as text.
 */
using JALNERO.Core.Data;
using JALNERO.Core.Data.Ship;
using UnityEngine;
using UnityEngine.UI;
using JALNERO.Editors.Events;
using JALNERO.Core;

namespace JALNERO.Editors.UI.Common.ItemGroups
{
    public class ItemGroupsListItemThumbnail : MonoBehaviour
    {
        public Image thumbnail;
        public Text count;

        public void init(ItemGroupData.ItemData missionItemData)
        {
            ShipData sd = GameDataGlobal.find<ShipData>(missionItemData.shipPresetData.shipPrefabName);
            thumbnail.sprite = sd.renderedSprite;
            count.text = missionItemData.count.ToString();
        }
    }
}
