// Stand-in for PlayMaker: the PlayMakerFSM component, FSM templates and the global variables.
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    // The graph is not serialised field by field; a copy made by Instantiate carries the id of its
    // original and takes a copy of the original's graph the first time it needs one.
    private static readonly Dictionary<int, PlayMakerFSM> graphs = new Dictionary<int, PlayMakerFSM>();
    private static int nextGraphId;

    [SerializeField] private int graphId;
    private Fsm fsm;
    private bool startCalled;

    static PlayMakerFSM()
    {
        Engine.OnReset += () => graphs.Clear();
    }

    public Fsm Fsm
    {
        get
        {
            if (fsm == null)
            {
                PlayMakerFSM original;
                if (graphId != 0 && graphs.TryGetValue(graphId, out original) && original != null && original != this && original.fsm != null)
                {
                    fsm = original.fsm.Copy(this);
                }
                else
                {
                    fsm = new Fsm { Owner = this };
                }
                graphId = ++nextGraphId;
                graphs[graphId] = this;
            }
            return fsm;
        }
    }

    public string FsmName
    {
        get { return Fsm.Name; }
        set { Fsm.Name = value; }
    }

    public string ActiveStateName
    {
        get { return Fsm.ActiveStateName; }
    }

    public FsmVariables FsmVariables
    {
        get { return Fsm.Variables; }
    }

    public static PlayMakerFSM FindFsmOnGameObject(GameObject go, string fsmName)
    {
        if (go == null) return null;
        PlayMakerFSM[] fsms = go.GetComponents<PlayMakerFSM>();
        for (int i = 0; i < fsms.Length; i++)
        {
            if (fsms[i].FsmName == fsmName) return fsms[i];
        }
        return null;
    }

    public void SendEvent(string eventName)
    {
        Fsm.Event(eventName);
    }

    public void SetState(string stateName)
    {
        Fsm.SetState(stateName);
    }

    // Loads a copy of the template's graph (keeping this component's FsmName) and starts it if the
    // component is already running.
    public void SetFsmTemplate(FsmTemplate template)
    {
        string fsmName = FsmName;
        Fsm.Stop();
        fsm = template == null || template.fsm == null ? new Fsm { Owner = this } : template.fsm.Copy(this);
        fsm.Name = fsmName;
        if (startCalled && enabled && gameObject.activeInHierarchy) fsm.Start();
    }

    private void Start()
    {
        startCalled = true;
        Fsm.Start();
    }

    // As PlayMaker does by default, a disabled FSM leaves its state and starts over when enabled again.
    private void OnEnable()
    {
        if (startCalled) Fsm.Start();
    }

    private void OnDisable()
    {
        Fsm.Stop();
    }

    private void OnDestroy()
    {
        graphs.Remove(graphId);
    }

    private void Update()
    {
        Fsm.Update();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        Fsm.OnTriggerEnter2D(other);
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        Fsm.OnTriggerStay2D(other);
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        Fsm.OnTriggerExit2D(other);
    }
}

public class FsmTemplate : ScriptableObject
{
    public Fsm fsm = new Fsm();
}

public class PlayMakerGlobals
{
    private static PlayMakerGlobals instance;

    static PlayMakerGlobals()
    {
        Engine.OnReset += () => instance = null;
    }

    public static PlayMakerGlobals Instance
    {
        get
        {
            if (instance == null) instance = new PlayMakerGlobals();
            return instance;
        }
    }

    public FsmVariables Variables { get; private set; }

    private PlayMakerGlobals()
    {
        Variables = new FsmVariables();
    }
}
