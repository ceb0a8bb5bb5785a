/// <summary>
/// Integer codes for how a guide step is passed, read by NewbieGuideBlock to choose target lookup
/// and input locking; 1 to 4 are plain kinds, 5 to 8 their exclusive forms, and 9 to 11 special
/// cases.
/// </summary>
public class NewbieGuidePassType
{
	public const int NBG_PassType_ClickAnywhere = 1;
	public const int NBG_PassType_ClickOnUI = 2;
	public const int NBG_PassType_ClickOnObj = 3;
	public const int NBG_PassType_DragIntoObj = 4;

	public const int NBG_PassType_ClickAnywhere_Exclusive = 5;
	public const int NBG_PassType_ClickOnUI_Exclusive = 6;
	public const int NBG_PassType_ClickOnObj_Exclusive = 7;
	public const int NBG_PassType_DragIntoObj_Exclusive = 8;
	public const int NBG_PassType_WaitingForComplete = 9;
	public const int NBG_PassType_RestoreGame = 10;
	public const int NBG_PassType_ClickOnBuilding_Exclusive = 11;
}
