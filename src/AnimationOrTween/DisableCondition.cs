/*
 * Three disable choices, with DoNotDisable implicitly zero between the other two.
 */
namespace AnimationOrTween
{
	public enum DisableCondition
	{
		DisableAfterReverse = -1,

		DoNotDisable,

		DisableAfterForward = 1
	}
}
