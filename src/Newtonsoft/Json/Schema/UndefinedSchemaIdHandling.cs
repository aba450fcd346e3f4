/*
 * Three schema id choices, with None as the zero default.
 */
namespace Newtonsoft.Json.Schema
{
	public enum UndefinedSchemaIdHandling
	{
		None,

		UseTypeName,

		UseAssemblyQualifiedName
	}
}
