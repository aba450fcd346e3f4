/*
 * Delegate that returns an object built from any number of params arguments.
 */
using Newtonsoft.Json.Utilities;

namespace Newtonsoft.Json.Serialization
{
	public delegate object ObjectConstructor<T>(params object[] args);
}
