// RewardWordPanel and ShopPanel import this namespace; the extensions they call (TransformExtension
// and the others) are in the global namespace, where the rest of the game reaches them too.
namespace ExtensionHelpers
{
}
