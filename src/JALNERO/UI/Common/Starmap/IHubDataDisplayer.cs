using JALNERO.Core.Starmap;

namespace JALNERO.UI.Common.Starmap
{
    /// <summary>
    /// The panel a StarmapUI hands the player's actions on its hubs to: a click (primary
    /// action), a right click (secondary action) and the pointer entering or leaving a hub.
    /// </summary>
    public interface IHubDataDisplayer
    {
        /// <param name="item">the StarSystem of the clicked hub</param>
        void PrimaryAction(object item);

        void secondaryAction(StarSystem starSystem);

        void PointerEnterHub(StarSystem starSystem);

        void PointerExitHub(StarSystem starSystem);
    }
}
