/*
 * Non-generic IList that also exposes an UnderlyingList object.
 */
using System.Collections;

namespace Newtonsoft.Json.Utilities
{
	internal interface IWrappedList : IEnumerable, IList, ICollection
	{
		object UnderlyingList
		{
			get;
		}
	}
}
