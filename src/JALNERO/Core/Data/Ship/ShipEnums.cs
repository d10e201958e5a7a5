namespace JALNERO.Core.Data.Ship
{
    public enum WeightClass
    {
        Small,
        Medium,
        Civilian,
        Large,
        Extreme,
        Fighter
    }

    /// <summary>What a hull slot holds.</summary>
    public enum SubsystemTypes
    {
        subsystem_turret,
        subsystem_module,
        subsystem_fighter,
        /// <summary>A hangar slot: the same slot kind as subsystem_fighter, under the name hull slots are made with.</summary>
        Hangar = subsystem_fighter
    }

    /// <summary>Turret port sizes, smallest first: a slot takes turrets of its size or smaller.</summary>
    public enum PortSizes
    {
        point_defense,
        small,
        medium,
        large
    }

    public enum ModuleType
    {
        Shield,
        Engine,
        Armour
    }
}
