// Stand-in for the Boo.Lang library, which no registry serves: the scripts only import the
// namespace, and `using` sees a namespace of another assembly only when it holds a type.
namespace Boo.Lang
{
	internal class Placeholder
	{
	}
}
