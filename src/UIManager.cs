/*
 * Keeps one UIBase per screen name in m_uis, loading its view from an asset bundle on the first
 * open and parenting it under UIRoot. Opening activates the cached view, calls Init and sends
 * "UiUp". Closing calls Uninit, hides the view and sends "UiClose". A non-negative release delay
 * starts a UniRx timer that destroys the view only if it is still hidden when the timer fires, so
 * reopening it in time keeps it.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// Opens the screens by name from their asset bundle, one instance per screen, under the
/// GameManager object.
/// </summary>
public class UIManager : Singleton<UIManager>
{
    private readonly Dictionary<string, UIBase> m_uis = new Dictionary<string, UIBase>();

    /// <summary>
    /// The canvas that holds every screen: the GameManager object.
    /// </summary>
    public static Transform UIRoot
    {
        get { return GameManager.Instance.transform; }
    }

    public UIBase LoadUI(string name, string bundle)
    {
        UIBase ui;
        // A cached view that was destroyed compares equal to null under Unity's overloaded ==, so
        // it is loaded again and its entry is overwritten.
        if (!m_uis.TryGetValue(name, out ui) || ui == null)
        {
            var view = AssetBundleMgr.LoadAssetBundle(bundle, name);
            if (view == null)
            {
                Debug.LogError("UI not found: " + bundle + "/" + name);
                return null;
            }
            view.name = name;
            view.transform.SetParent(UIRoot, false);
            ui = view.GetComponent<UIBase>();
            m_uis[name] = ui;
            // OnGetComp runs only here, once per loaded view and before its first Init.
            ui.OnGetComp();
        }
        ui.gameObject.SetActive(true);
        ui.Init();
        vp_GlobalEvent<UIBase, string>.Send("UiUp", ui, name);
        return ui;
    }

    public void LoadUI<T>(string name, Action<T> cb, string bundle = "ui") where T : UIBase
    {
        // The as cast gives null when the screen's component is not a T, so cb is then skipped
        // without a message.
        var ui = LoadUI(name, bundle) as T;
        if (ui != null && cb != null)
        {
            cb(ui);
        }
    }

    public T GetUI<T>() where T : UIBase
    {
        // Dictionary order is not defined, so when two cached screens share a type, either one may
        // be returned.
        foreach (var ui in m_uis.Values)
        {
            if (ui != null && ui is T)
            {
                return (T)ui;
            }
        }
        return null;
    }

    public void GetUI<T>(Action<T> cb) where T : UIBase
    {
        var ui = GetUI<T>();
        if (ui != null)
        {
            cb(ui);
        }
    }

    public void CloseUI(string name, float releaseDelay = -1f)
    {
        UIBase ui;
        // A screen that is unknown, destroyed or already hidden is left alone, so Uninit runs at
        // most once per open.
        if (!m_uis.TryGetValue(name, out ui) || ui == null || !ui.gameObject.activeSelf)
        {
            return;
        }
        ui.Uninit();
        ui.gameObject.SetActive(false);
        vp_GlobalEvent<UIBase, string>.Send("UiClose", ui, name);
        // With the default of -1 the hidden view stays cached for the next LoadUI; a delay of 0
        // still goes through the timer.
        if (releaseDelay >= 0f)
        {
            Observable.Timer(TimeSpan.FromSeconds(releaseDelay)).Subscribe(_ =>
            {
                if (ui != null && !ui.gameObject.activeSelf)
                {
                    m_uis.Remove(name);
                    UnityEngine.Object.Destroy(ui.gameObject);
                }
            });
        }
    }

    public void CloseUI<T>(float releaseDelay = -1f) where T : UIBase
    {
        var ui = GetUI<T>();
        if (ui != null)
        {
            CloseUI(ui.name, releaseDelay);
        }
    }
}
