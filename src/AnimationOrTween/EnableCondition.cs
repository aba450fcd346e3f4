/*
 * Three enable options, implicitly numbered zero, one and two in order.
 */
namespace AnimationOrTween
{
	public enum EnableCondition
	{
		DoNothing,

		EnableThenPlay,

		IgnoreDisabledState
	}
}
