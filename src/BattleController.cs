/*
 * Base class of empty virtual hooks that a battle controller overrides for setup, teardown,
 * per-frame update, completion and items landing.
 */
using UnityEngine;

public class BattleController : MonoBehaviour
{
    ///初始化战斗前,加载资源
    public virtual void OnInit(GameScene s) { }

    /// 退出战斗时销毁
    public virtual void OnDeinit(GameScene s) { }

    /// 战斗update
    public virtual void OnUpdate(GameScene s) { }

    ///战斗结束条件
    public virtual void OnComplete(GameScene s) { }

    ///掉落
    public virtual void OnGround(GameObject go) { }
}
