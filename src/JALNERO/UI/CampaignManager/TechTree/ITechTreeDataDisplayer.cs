using JALNERO.Core.Data;

namespace JALNERO.UI.CampaignManager.TechTree
{
    /// <summary>
    /// The panel a TechTreeUI hands the player's actions on its items to, and asks which item is
    /// selected.
    /// </summary>
    public interface ITechTreeDataDisplayer
    {
        void techTreeItemClick(TechTreeUIItem techTreeUiItem);

        void techTreeItemRightClick(TechTreeUIItem techTreeUiItem);

        void techTreeItemMouseEnter(TechTreeUIItem techTreeUiItem);

        void techTreeItemMouseExit(TechTreeUIItem techTreeUiItem);

        TechTreeItemData getSelectedItemData();
    }
}
