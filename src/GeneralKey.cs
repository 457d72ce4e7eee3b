/// <summary>
/// Each value is its id in general.csv.
/// </summary>
public enum GeneralKey
{
    CodeMoveTime = 1,
    CodeTacticsTime = 2,
    CodePlayerUnBeatableTime = 3,
    CodeOtherUnBatableTime = 4,
    CodeShopRankRefresh = 5,
    CodeShareText = 6,
    CodeAppStoreShareUrl = 7,
    CodeGooglePlayShareUrl = 8,
    CodeReliveWndCountDownTime = 9,
}
