/// <summary>
/// One card's stats, read from catalog JSON; SetCardData overwrites Index and Price.
/// </summary>
[System.Serializable]
public class CardStats
{
    public int Index;
    public int Speed;
    public int Cooler;
    public int HeatSpeed;
    public int OverClock;
    public int CoinCount;
    public int ScoreCount;
    public int Price;
}
