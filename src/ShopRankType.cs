/// <summary>
/// Values match the rank_type column of package.csv.
/// </summary>
public enum ShopRankType
{
    Normal = 1,
    Middle = 2,
    High = 3,
}
