/// <summary>
/// The elements of play that balance reports can name.
/// </summary>
public enum BEComponent
{
    NotApplicable,
    Archer,
    Wall,
    Catapult,
    FireTrap,
    Upgrade
}
