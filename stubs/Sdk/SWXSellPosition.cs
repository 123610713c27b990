// Stands in for the SWaves analytics and offers SDK: where its cross-sell button sits.
/// <summary>
/// Screen position of the cross-sell button.
/// </summary>
public enum SWXSellPosition
{
    ATPOSITION_MID,
}
