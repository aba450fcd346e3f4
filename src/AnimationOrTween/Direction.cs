/*
 * Three play directions, with Toggle implicitly zero between Reverse and Forward.
 */
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,

		Toggle,

		Forward = 1
	}
}
