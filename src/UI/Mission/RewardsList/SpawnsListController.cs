/*
 * Builds and maintains the editor rows for a mission's item groups. init destroys old rows and
 * creates one row per group in missionData.itemGroups. The add button appends an empty group and
 * opens its editor at once, and removeItemGroup drops a row and its group together.
 */
using System.Collections.Generic;
using JALNERO.Core.Data;
using JALNERO.Core.Data.DFScript;
using JALNERO.Editors.UI.Common.ItemGroups;
using JALNERO.UI;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Mission.RewardsList
{
	public class SpawnsListController : MonoBehaviour
	{

		public List<ItemGroupsListItem> itemGroupListItems = new List<ItemGroupsListItem>();
		public GameObject spawnTemplate;
		public GameObject addItemGroupButton;
        public MissionData missionData;


		void Start()
		{
			spawnTemplate.SetActive(false);
		}

		public void init(MissionData missionData)
		{
            this.missionData = missionData;

			// Old rows are destroyed first so that rebinding to another mission does not leave
			// stale rows.
			for (int i = 0; i < itemGroupListItems.Count; i++)
			{
				Destroy(itemGroupListItems[i].gameObject);
			}

			itemGroupListItems.Clear();

            for (int i = 0; i < missionData.itemGroups.Count; i++)
			{
                addSpawnEditor(missionData.itemGroups[i]);
			}



		}

		public void addSpawnButtonClick()
		{
            ItemGroupData itemGroupData = new ItemGroupData();
			missionData.itemGroups.Add(itemGroupData);
			// The new row's editor opens straight away so the empty group can be filled.
			addSpawnEditor(itemGroupData).editButtonClick();
		}


        ItemGroupsListItem addSpawnEditor(ItemGroupData mi)
		{


            

			GameObject go = UIController.createFromTemplate(spawnTemplate, true, true);
            ItemGroupsListItem item = go.GetComponent<ItemGroupsListItem>();


            // Each row is given its group, so editing and removing it reach that group.
            item.configure(mi);
            itemGroupListItems.Add(item);
			// Keeps the add button below the newest row.
			addItemGroupButton.transform.SetAsLastSibling();
			return item;

		}






        public void removeItemGroup(ItemGroupsListItem itm)
		{
            itemGroupListItems.Remove(itm);
			Destroy(itm.gameObject);
            missionData.itemGroups.Remove(itm.missionItemGroupData);
		}





	}
}
