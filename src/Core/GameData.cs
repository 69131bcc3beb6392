/// <summary>
/// The game's data namespace. TamagotchiManager imports it; it holds no types of its own.
/// </summary>
namespace Core.GameData
{
}
