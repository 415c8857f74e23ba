/// <summary>
/// Read-only data for moves. A named list tied to a weapon index holds moves. Each move has a name,
/// an upgrade name, a starting state, a level flag and its levels. Each level has a cost, a button
/// sequence and an optional description. Every value is set in a constructor and has a private
/// setter, and arrays are stored as the references passed in.
/// </summary>
public class MovesList
{
    public MovesList(string name, int weaponIndex, Move[] moves)
    {
        Name = name;
        WeaponIndex = weaponIndex;
        Moves = moves;
    }

    public string Name { get; private set; }

    public int WeaponIndex { get; private set; }

    public Move[] Moves { get; private set; }
}

public class Move
{
    public Move(string name, string upgrade, MoveState state, bool hasLevel, MoveLevel[] levels)
    {
        Name = name;
        UpgradeName = upgrade;
        State = state;
        HasLevel = hasLevel;
        Levels = levels;
    }

    public string Name { get; private set; }

    public string UpgradeName { get; private set; }

    public MoveState State { get; private set; }

    public bool HasLevel { get; private set; }

    public MoveLevel[] Levels { get; private set; }
}

public class MoveLevel
{
    public MoveLevel(int cost, MoveButton[] buttons, string desc = null)
    {
        Cost = cost;
        Buttons = buttons;
        Description = desc;
    }

    public int Cost { get; private set; }

    public MoveButton[] Buttons { get; private set; }

    public string Description { get; private set; }
}

/// <summary>
/// The hero's state in which a move starts.
/// </summary>
public enum MoveState { Ground, InAir, Lying }

/// <summary>
/// One button of a move's demo sequence.
/// </summary>
public enum MoveButton { Forward, Attack, HoldAttack, Special, Shoot, HoldShot, Standup }
