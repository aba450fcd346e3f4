/*
 * Flag values in which IgnoreAndPopulate, 3, is Ignore (1) and Populate (2) combined.
 */
using System;

namespace Newtonsoft.Json
{
	[Flags]
	public enum DefaultValueHandling
	{
		Include = 0,

		Ignore = 1,

		Populate = 2,

		IgnoreAndPopulate = 3
	}
}
