/*
 * Lets a mission item group entry remove itself from its list or raise a value-changed event.
 */
using UnityEngine;
using JALNERO.Core.Data;

namespace JALNERO.Editors.UI.Mission.Forms
{
	public interface IMissionItemGroupList
	{
		void removeMissionItemGroupFromList(ItemGroupListItem missionItemGroup);
		void fireValueChangedEvent();
	}
}
