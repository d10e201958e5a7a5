using JALNERO.Core.Data;
using JALNERO.Core.GameState;

namespace JALNERO.Core.DFScript.Campaigns
{
    /// <summary>The campaign being played: its script, run on a game state.</summary>
    public class Campaign
    {
        private readonly CampaignData campaignData;
        private readonly State state;

        /// <param name="campaignData">the campaign's script; null for a package without campaign data</param>
        public Campaign(CampaignData campaignData, State state)
        {
            this.campaignData = campaignData;
            this.state = state;
        }
    }
}
