/*
 * XML declaration node whose Version is read-only while Encoding and Standalone can be set.
 */
using System;

namespace Newtonsoft.Json.Converters
{
	internal interface IXmlDeclaration : IXmlNode
	{
		string Version
		{
			get;
		}

		string Encoding
		{
			get;
			set;
		}

		string Standalone
		{
			get;
			set;
		}
	}
}
