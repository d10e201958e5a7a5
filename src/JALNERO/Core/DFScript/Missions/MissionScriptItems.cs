namespace JALNERO.Core.DFScript.Missions
{
    /// <summary>An objective of a running mission; the node menu names that kind of node by it.</summary>
    public interface IMissionObjective { }

    /// <summary>A trigger of a running mission; the node menu names that kind of node by it.</summary>
    public interface IMissionTrigger { }

    /// <summary>A timer of a running mission; the node menu names that kind of node by it.</summary>
    public class MissionTimer { }
}
