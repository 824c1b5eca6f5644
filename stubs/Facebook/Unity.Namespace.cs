// Stands in for the Facebook SDK's namespace, which the game's context file imports without using it.
namespace Facebook.Unity { }
