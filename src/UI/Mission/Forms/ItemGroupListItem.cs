/*
 * Shows one selected item group inside a list that implements IMissionItemGroupList and lets the
 * user remove it. remove asks the list to drop this item; in ItemGroupSelectorController that also
 * destroys it. It then fires the list's value-changed event, so listeners read the updated
 * selection. On MissionItemGroupDataChange the label is refreshed from displayName when the
 * changed group is the same object as this one.
 */
using JALNERO.Core.Data;
using JALNERO.Editors.Events;
using TMPro;
using UnityEngine;

namespace JALNERO.Editors.UI.Mission.Forms
{
    public class ItemGroupListItem : MonoBehaviour
    {
        public ItemGroupData missionItemGroup;
        public TextMeshProUGUI missionItemGroupName;
        public IMissionItemGroupList listController;

        private void Awake()
        {
            Service<EditorEvents>.GetInstance().MissionItemGroupDataChange += updateItemGroupsListHandler;
        }

        private void OnDestroy()
        {
            Service<EditorEvents>.GetInstance().MissionItemGroupDataChange -= updateItemGroupsListHandler;
        }

        public void init(IMissionItemGroupList newController, ItemGroupData newMissionItemGroup)
        {
            listController = newController;
            missionItemGroup = newMissionItemGroup;
            missionItemGroupName.text = newMissionItemGroup.displayName;
        }

        public void remove()
        {
            listController.removeMissionItemGroupFromList(this);
            listController.fireValueChangedEvent();
        }

        public void updateItemGroupsListHandler(object sender, JALNERO.Core.Events.Args.EditorEventArgsItemGroup e)
        {
            if (e.missionItemGroupData == missionItemGroup)
            {
                missionItemGroupName.text = missionItemGroup.displayName;
            }
        }
    }
}
