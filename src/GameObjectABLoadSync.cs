/*
 * Loads prefabs from one asset bundle into the scene, positions them, and seeds each one's main
 * FSM with spawn data and direction; afterwards chosen properties are read from the spawn data
 * into FSM floats. Without needRelease this happens on entry; with it, loading waits until the
 * owner Avatar raises an event with a matching name, and that handler is detached on exit.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("MyAction")]
public class GameObjectABLoadSync : FsmStateAction
{
    public FsmOwnerDefault releaseAvatar;
    public bool needRelease;
    public bool useWorldPos;
    public FsmString eventName;
    public FsmString[] loadObjNames;
    public FsmString assetBundleName;
    public FsmVector3[] pos;
    public FsmGameObject[] loadPointObj;

    [CheckForComponent(typeof(BattleObject))]
    public FsmObject spawnData;
    public FsmFloat[] prop;

    [ObjectType(typeof(FaceDirection))]
    public FsmEnum direction;

    [ObjectType(typeof(PropType))]
    public PropType[] readProp;

    private Avatar m_avatar;

    //-------------------------------------------------
    // 进入
    //-------------------------------------------------
    public override void OnEnter()
    {
        if (needRelease)
        {
            GameObject avatarObj = Fsm.GetOwnerDefaultTarget(releaseAvatar);
            if (avatarObj != null) m_avatar = avatarObj.GetComponent<Avatar>();
            if (m_avatar != null) m_avatar.onEvent += OnEvent;
        }
        else
        {
            DoLoad();
        }
        // Finish marks the action done here even when loading is deferred to OnEvent.
        Finish();
    }

    private void DoLoad()
    {
        for (int i = 0; i < loadObjNames.Length; i++)
        {
            // A null load is skipped without shifting indexes, so pos and loadPointObj entries
            // stay paired with loadObjNames by position.
            GameObject loadedObj = AssetBundleMgr.LoadAssetBundle(assetBundleName.Value, loadObjNames[i].Value);
            if (loadedObj != null)
            {
                loadedObj.transform.SetParent(GameUtils.Scene.transform);
                // Position priority per index: a non-None pos entry, else the load point object's
                // position, else the owner's position when a load point slot exists but holds no
                // object. With no usable entry the object keeps the position it was loaded with.
                // Example: pos [None] and an empty loadPointObj leave object 0 where it loaded.
                if (pos.Length > i)
                {
                    if (!pos[i].IsNone)
                    {
                        loadedObj.transform.position = pos[i].Value;
                    }
                    else
                    {
                        if (loadPointObj.Length > i)
                        {
                            if (loadPointObj[i].Value != null)
                            {
                                loadedObj.transform.position = loadPointObj[i].Value.transform.position;
                            }
                            else
                            {
                                loadedObj.transform.position = Owner.transform.position;
                            }
                        }
                    }
                }
                else
                {
                    if (loadPointObj.Length > i)
                    {
                        if (loadPointObj[i].Value != null)
                        {
                            loadedObj.transform.position = loadPointObj[i].Value.transform.position;
                        }
                        else
                        {
                            loadedObj.transform.position = Owner.transform.position;
                        }
                    }
                }
                // Only objects with an FSM named main receive spawn data and direction; others are
                // placed but not configured.
                var fsm = PlayMakerFSM.FindFsmOnGameObject(loadedObj, "main");
                if (fsm != null)
                {
                    fsm.Fsm.GetFsmObject("battleObj").Value = spawnData.Value;
                    fsm.Fsm.GetFsmEnum("direction").Value = direction.Value;
                }
            }
        }
        if (spawnData != null)
        {
            if (readProp.Length > 0)
            {
                for (int i = 0; i < readProp.Length; i++)
                {
                    // readProp and prop are paired by index, so prop[i] receives the value of
                    // readProp[i] from the spawn data's battle object.
                    prop[i].Value = ((BattleObject)spawnData.Value).GetProp(readProp[i]);
                    debug.log(readProp[i] + ": " + prop[i].Value);
                }
            }
        }
    }

    private void OnEvent(Avatar.Event evt)
    {
        // Only a name that compares equal to eventName triggers the load; other avatar events are
        // ignored.
        if (string.Compare(evt.name, eventName.Value) == 0)
        {
            DoLoad();
            Finish();
        }
    }

    public override void OnExit()
    {
        base.OnExit();
        if (needRelease)
        {
            if (m_avatar != null) m_avatar.onEvent -= OnEvent;
        }
    }

    public override void Reset()
    {
        spawnData = null;
        pos = null;
        loadPointObj = null;
    }
}
