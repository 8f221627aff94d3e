// Namespaces that files import without using anything from them.
namespace PokerApi { }
namespace SOLRIFEN.Spots.Dtos { }
namespace Pokerist { }
