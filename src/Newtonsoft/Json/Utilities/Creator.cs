/*
 * Parameterless factory delegate returning a T.
 */
namespace Newtonsoft.Json.Utilities
{
	internal delegate T Creator<T>();
}
