/*
 * Warrior screen modes, info fields and bag sort keys. All values are implicit, so
 * EWarriorBagSort.ID is 10.
 */
using UnityEngine;
public enum EWarrior
{
    Normal,
    Evolution,
    Combine,
    Sell,
    Enhance,
};
public enum EWarriorInfo
{
	None,
	Lv,
	Power,
	Hp,
	Restore,
    ID,
    Cost,
};
public enum EWarriorBagSort
{
	Time,
	Lock,
	Lv,
	Career,
	Element,
	Star,
	Power,
	Hp,
	Restore,
	Cost,
    ID,
};
