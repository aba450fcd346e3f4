/*
 * Arrow directions None, Up, Down and Right, with the values 0 to 3.
 */
using UnityEngine;
public enum EBonusArrow
{
	None,
	Up,
	Down,
	Right,
}
