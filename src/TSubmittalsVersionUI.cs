/// <summary>
/// UI ids starting at 1, so no member equals zero, the enum's default value.
/// </summary>
public enum TSubmittalsVersionUI
{
	UIOtherTreasureExchange = 1,
	UIStoreCash,
	UIDraw_DragonLottery,
}
