/*
 * Receives an edited fleet, as item groups, from a fleet editor.
 */
using JALNERO.Core.Data;

namespace JALNERO.Editors.UI.Fleet
{
	public interface IFleetRequester
	{
		void recieveFleetData(ItemGroupData ships);
	}
}
