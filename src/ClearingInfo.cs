/*
 * Carries a level-clear result: whether it was completed, a name, a coin amount and the run's
 * statistics data, all set together by the constructor.
 */
using UniRx;

public struct ClearingInfo
{
    /// <summary>
    /// 是否完成
    /// </summary>
    public bool complete;
    public string name;
    public int coin;
    public StasticsData data;

    public ClearingInfo(bool complete,string name, int coin, StasticsData data)
    {
        this.complete = complete;
        this.name = name;
        this.coin = coin;
        this.data = data;
    }
}
