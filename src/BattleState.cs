/*
 * Battle phases ordered from Start, through alternating player and enemy rounds, to End.
 */
using UnityEngine;

public enum BattleState
{
	Start,
	PlayerRoundStart,
	PlayerRound,
	PlayerAttack,
	PlayerRoundEnd,
	EnemyRoundStart,
	EnemyRound,
	EnemyAttack,
	EnemyRoundEnd,
	WaitForEnd,
	End,
}
