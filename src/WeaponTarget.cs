/// <summary>
/// Who a weapon, bullet or enemy is aimed at. Enemies normally target the Player; the player's
/// weapons, turncoat enemies and drones target Enemies.
/// </summary>
public enum WeaponTarget
{
    Player,
    Enemies
}
