[System.Serializable]
public struct AffectTrigger
{

    /// <summary>
    /// Rate is a property, so Unity serializes only the fields below, not this value.
    /// </summary>
    public float Rate { get; set; }
    public AffectTriggerType triggerType;//触发类型
    public TargetType target;//作用对象
    public int buffId; //buffId
    public int prop;//目标生命值剩余百分比 30% ，练气期
}
