/*
 * Receives the edited per-faction tech data from a tech editor.
 */
using JALNERO.Core.Data.GameState.StateData;
using System.Collections.Generic;

namespace JALNERO.Editors.UI.Tech
{
    public interface ITechRequester
    {
        void recieveTechData(List<TechFactionData> techFactionData);
    }
}
