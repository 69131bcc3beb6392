/// <summary>
/// The weapon kind a slot holds. The values are saved and packed one per byte into weapon ids, so
/// they must keep their numbers: None (and Empty, the same value read back from an empty save
/// slot) is 0 and the three kinds are 1 to 3; Count is one past the last kind.
/// </summary>
public enum WeaponType
{
    None = 0,
    Bullets = 1,
    Lasers = 2,
    Missiles = 3,

    Count,

    Empty = None
}
