/*
 * Five internal states, InArray through Value, numbered from zero in declared order.
 */
namespace LitJson
{
    internal enum Condition
	{
		InArray,
		InObject,
		NotAProperty,
		Property,
		Value
	}
}
