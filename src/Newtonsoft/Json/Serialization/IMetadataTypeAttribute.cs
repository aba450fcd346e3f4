/*
 * Exposes one read-only MetadataClassType property of type Type.
 */
using System;

namespace Newtonsoft.Json.Serialization
{
	internal interface IMetadataTypeAttribute
	{
		Type MetadataClassType
		{
			get;
		}
	}
}
