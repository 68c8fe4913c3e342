/// <summary>
/// Contract for an interaction handed to the battle UI, as Goods does with its trigger. The pickup
/// structs each forward Trigger to the matching view fetched from UIManager; skill items call
/// OnClickTrigger instead of OnPickup.
/// </summary>
public interface INpcTrigger
{
    void Trigger();

}
//碰撞交互物触发函数接口
public struct EquipTrigger : INpcTrigger
{
    //点击返回触发函数
    public void Trigger()
    {
        //捡起装备
        Singleton<UIManager>.Instance.GetUI<EquipShowUI>().OnPickup();
    }
}
//魔法书的碰撞反应函数接口
public struct MagicTrigger : INpcTrigger
{
    public void Trigger()
    {
        Singleton<UIManager>.Instance.GetUI<MagicView>().OnPickup();
    }
}
//技能领悟书的碰撞函数接口
public struct SkillTrigger : INpcTrigger
{
    public void Trigger()
    {
        Singleton<UIManager>.Instance.GetUI<SkillView>().OnClickTrigger();
    }
}
//精灵蛋的碰撞函数接口
public struct SpriteTrigger : INpcTrigger
{
    public void Trigger()
    {
        Singleton<UIManager>.Instance.GetUI<SpriteUI>().OnPickup();
    }
}
//设计图碰撞函数接口
public struct BlueprintTrigger : INpcTrigger
{
    public void Trigger()
    {
        Singleton<UIManager>.Instance.GetUI<BlueprintView>().OnPickup();
    }
}
