/*
 * Warrior bag modes: None is zero, followed by six purposes such as Deploy or Sell.
 */
using UnityEngine;
public enum EWarriorBag
{
	None,
	Deploy,
	Combine,
	Evolution,
	Enhance,
	Sell,
	Expedition,
};
