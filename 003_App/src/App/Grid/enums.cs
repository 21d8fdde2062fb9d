/*
 * Internal enumerations used by the grid and macro code for item state, levels, access,
 * conditions, channels, priorities and macro step kinds.
 */
namespace App.Grid
{
    internal enum ItemState { Idle, Active, Paused, Stopped }

    internal enum LevelKind { None, Low, Medium, High, Critical }

    internal enum AccessKind { ReadOnly, WriteOnly, ReadWrite }

    internal enum ConditionType { Equals_SPN_Value, PGN_Is_Available, SPN_Is_Available, LogicalOR, NOT_SET }

    internal enum ChannelKind { Primary, Secondary, Tertiary, Quaternary, Quinary }

    /// <summary>
    /// Explicit values let these be cast to and from a byte address; every other enum here numbers
    /// from zero in declaration order.
    /// </summary>
    internal enum ReservedValue { Broadcast = 255, NullAddress = 254 }

    internal enum PriorityKind { Lowest, Low, High, Highest }

    internal enum MacroEventKind
    {
        Comment,
        TimeInterval,
        SelectItems_ECU,
        Transmit_ECU,
        Transmit_PGN,
        Transmit_SPN,
        SetValue_SPN,
        SetValueAndTransmit_SPN,
        SetPGNBytes,
        SendPGN,
        NotSet
    }
}
