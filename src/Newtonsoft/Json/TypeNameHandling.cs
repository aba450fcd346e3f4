/*
 * Flag values in which All, 3, covers Objects and Arrays but not Auto, 4.
 */
using System;

namespace Newtonsoft.Json
{
	[Flags]
	public enum TypeNameHandling
	{
		None = 0,

		Objects = 1,

		Arrays = 2,

		Auto = 4,

		All = 3
	}
}
