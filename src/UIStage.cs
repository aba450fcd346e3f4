using UnityEngine;
/// <summary>
/// Stage grid cell kinds; the comments give the effect of each cell.
/// </summary>
public enum EGrid
{
	None,       //無動作
	Block,      //擋路
	Enemy,      //遇敵
	Award,      //獲得獎勵
	Boss,       //遇到boss
	TurnLeft,   //轉向(往左)
	TurnRight,  //轉向(往右)   
	Teleport,   //傳送
	Fog,        //戰爭迷霧
};
/// <summary>
/// Whether moving onto a cell passes through and triggers it, or stops in front of it.
/// </summary>
public enum EGridTrig
{
	Pass,       //移動並啟動
	Stop,       //停在前(不動作)
};
