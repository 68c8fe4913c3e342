using UnityEngine;

/// <summary>
/// 可接收指令的组件: subclasses override Recive to act on a command.
/// </summary>
public class GameBehaviour : MonoBehaviour
{
    public virtual void Recive(Cmd cmd)
    {
    }
}
