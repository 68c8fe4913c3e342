/*
 * Per-run statistics with a running total and a best record, both saved through DataManager.
 * OnLevelFinished adds this run to the stored total with the + operator, then merges it into the
 * stored best with Best, saving and logging each. Because this is a struct, the operands passed to
 * + and Best are copies, so the caller's values do not change.
 */
using UnityEngine;

public struct StasticsData
{
    [SerializeField] private int playTime;  // 游戏时间（秒）
    [SerializeField] private int enegy;  // 经验

    [SerializeField] private int attackTotal; // 攻击总数
    [SerializeField] private int hitTotal;  // 命中总数
    [SerializeField] private int killCount; // 杀怪数量
    [SerializeField] private int reliveCount;  // 复活次数

    [SerializeField] private int deadCount;  // 死亡次数
    [SerializeField] private int useItemCount; // 使用道具次数
    [SerializeField] private int foundRoomCount;  // 发现房间数量
    [SerializeField] private int goldNum;   // 金币数量

    [SerializeField] private int treasureNum;  // 福袋数量
    [SerializeField] private int enegyNum;  // 精力球数量

    public int PlayTime { get { return playTime; } set { playTime = value; } }
    public int Enegy { get { return enegy; } set { enegy = value; } }
    public int AttackTotal { get { return attackTotal; } set { attackTotal = value; } }
    public int HitTotal { get { return hitTotal; } set { hitTotal = value; } }
    public int KillCount { get { return killCount; } set { killCount = value; } }
    public int ReliveCount { get { return reliveCount; } set { reliveCount = value; } }
    public int DeadCount { get { return deadCount; } set { deadCount = value; } }
    public int UseItemCount { get { return useItemCount; } set { useItemCount = value; } }
    public int FoundRoomCount { get { return foundRoomCount; } set { foundRoomCount = value; } }
    public int GoldNum { get { return goldNum; } set { goldNum = value; } }
    public int TreasureNum { get { return treasureNum; } set { treasureNum = value; } }
    public int EnegyNum { get { return enegyNum; } set { enegyNum = value; } }

    /// <summary>
    /// Adds the fields one by one into the copy c1 and returns it, e.g. 3 kills plus 5 kills gives
    /// 8.
    /// </summary>
    public static StasticsData operator +(StasticsData c1, StasticsData c2)
    {
        c1.PlayTime += c2.PlayTime;
        c1.Enegy += c2.Enegy;
        c1.AttackTotal += c2.AttackTotal;
        c1.HitTotal += c2.HitTotal;
        c1.KillCount += c2.KillCount;
        c1.ReliveCount += c2.ReliveCount;
        c1.DeadCount += c2.DeadCount;
        c1.UseItemCount += c2.UseItemCount;
        c1.FoundRoomCount += c2.FoundRoomCount;
        c1.GoldNum += c2.GoldNum;
        c1.TreasureNum += c2.TreasureNum;
        c1.EnegyNum += c2.EnegyNum;
        return c1;
    }

    /// <summary>
    /// For each field, keeps the better of this run and data: the lower play time, death count and
    /// item use count, and the higher value for every other field, relive count included. For
    /// example, a best play time of 300 against this run's 240 keeps 240, while best deaths of 2
    /// against 5 keeps 2.
    /// </summary>
    public StasticsData Best(StasticsData data, LevelFinishedType type)
    {
        data.PlayTime = Mathf.Min(PlayTime, data.PlayTime);
        data.Enegy = Mathf.Max(Enegy, data.Enegy);
        data.AttackTotal = Mathf.Max(AttackTotal, data.AttackTotal);
        data.HitTotal = Mathf.Max(HitTotal, data.HitTotal);
        data.KillCount = Mathf.Max(KillCount, data.KillCount);

        data.ReliveCount = Mathf.Max(ReliveCount, data.ReliveCount);
        data.DeadCount = Mathf.Min(DeadCount, data.DeadCount);
        data.UseItemCount = Mathf.Min(UseItemCount, data.UseItemCount);
        data.FoundRoomCount = Mathf.Max(FoundRoomCount, data.FoundRoomCount);
        data.GoldNum = Mathf.Max(GoldNum, data.GoldNum);
        data.TreasureNum = Mathf.Max(TreasureNum, data.TreasureNum);
        data.EnegyNum = Mathf.Max(EnegyNum, data.EnegyNum);

        return data;
    }

    /// <summary>
    /// Keys under which DataManager keeps the summed totals and the best record.
    /// </summary>
    private const string TotalStastic = "TotalStastic";

    private const string BestStastics = "BestStastics";

    public void OnLevelFinished(LevelFinishedType type)
    {
        StasticsData totalData = StasticsData.GetTotalStastics();
        // The sum is saved before it is read back, so the log shows the updated total.
        DataManager.SetKey(TotalStastic, this + totalData);
        Debug.Log("总统计数据更新: \n");
        GameUtils.LogFields(StasticsData.GetTotalStastics());

        // The first run is the first best, so Min does not keep the empty record's zeros.
        StasticsData bestData = DataManager.HasKey(BestStastics) ? StasticsData.GetBestStastics() : this;
        DataManager.SetKey(BestStastics, Best(bestData, type));
        Debug.Log("最佳统计数据更新: \n");
        GameUtils.LogFields(StasticsData.GetBestStastics());
    }

    public static StasticsData GetTotalStastics()
    {
        return DataManager.GetKey<StasticsData>(TotalStastic);
    }

    public static StasticsData GetBestStastics()
    {
        return DataManager.GetKey<StasticsData>(BestStastics);
    }


}
