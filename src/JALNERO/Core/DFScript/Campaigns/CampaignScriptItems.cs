namespace JALNERO.Core.DFScript.Campaigns
{
    /// <summary>An objective of a running campaign; the node menu names that kind of node by it.</summary>
    public interface ICampaignObjective { }

    /// <summary>A trigger of a running campaign; the node menu names that kind of node by it.</summary>
    public interface ICampaignTrigger { }
}
