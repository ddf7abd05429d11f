// Stands in for the Save Game Free asset (BayatGames): the scripts only name its examples'
// namespace in a using.
namespace BayatGames.SaveGameFree.Examples
{
    class Examples { }
}
