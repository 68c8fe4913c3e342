/// <summary>
/// Objects that react when triggered, receiving the GameScene as argument.
/// </summary>
public interface ITriggerAble
{
    void OnTrigger(GameScene s);
}
