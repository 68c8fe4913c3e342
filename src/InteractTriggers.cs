/*
 * Keeps a static list of triggers keyed by Collider2D, with at most one current: the one with the
 * highest priority. Registering or unregistering re-runs the choice, calling onExit on the old
 * current trigger and onEnter on the new one only when the winner changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class InteractTriggers
{
    public struct Trigger
    {
        public Collider2D co;
        public Action onEnter;
        public Action onExit;
        public int priority;
        public Trigger(Collider2D co, Action onEnter, Action onExit, int priority)
        {
            this.co = co;
            this.onEnter = onEnter;
            this.onExit = onExit;
            this.priority = priority;
        }
    }
    static List<Trigger> m_Triggers = new List<Trigger>();
    static Collider2D m_curCo;
    /// <summary>
    /// The first seven listed types rank 4, Equipment and Skill rank 3, and any other type ranks 1.
    /// </summary>
    public static int GetPriority(ItemType type)
    {
        switch(type)
        {
            case ItemType.Currency:
            case ItemType.Consumables:
            case ItemType.Normal:
            case ItemType.EquipBluePrint:
            case ItemType.SkillBluePrint:
            case ItemType.Magic:
            case ItemType.AssetHeap:
            return 4;
            case ItemType.Equipment:
            case ItemType.Skill:
            return 3;
            default:
            return 1;
        }
    }

    public static void RegisterTrigger(Collider2D co, int priority, Action onEnter, Action onExit)
    {
        // A collider that is already registered is ignored, keeping its first callbacks and
        // priority.
        if (m_Triggers.FindIndex((t) => { return t.co == co; }) != -1) return;
        m_Triggers.Add(new Trigger(co, onEnter, onExit, priority));
        ReShowTrigger();
    }

    public static void UnRegisterTrigger(Collider2D co)
    {
        if (m_Triggers.FindIndex((t) => { return t.co == co; }) == -1) return;
        var trigger = m_Triggers.Find((t) => { return t.co == co; });
        // Clearing m_curCo after onExit stops ReShowTrigger from calling onExit again for a
        // trigger that is being removed.
        if (m_curCo == co)
        {
            trigger.onExit();
            m_curCo = null;
        }
        m_Triggers.Remove(trigger);
        ReShowTrigger();
    }

    static void ReShowTrigger()
    {
        int index = -1;
        int priority = -1;
        List<Trigger> triggers = new List<Trigger>();
        for (int i = 0; i < m_Triggers.Count; i++)
        {
            // Drops entries whose collider was destroyed, since a destroyed Unity object converts
            // to false.
            if (m_Triggers[i].co)
            {
                triggers.Add(m_Triggers[i]);
            }
        }
        m_Triggers = triggers;
        for (int i = 0; i < m_Triggers.Count; i++)
        {
            var trigger = m_Triggers[i];
            // Strict > keeps the earliest trigger on ties, and a priority below 0 never wins;
            // priorities 1, 4, 4 pick index 1.
            if (trigger.priority > priority)
            {
                index = i;
                priority = trigger.priority;
            }
        }

        if (index != -1)
        {
            if (m_Triggers[index].co != m_curCo)
            {
                if (m_curCo != null)
                {
                    var trigger = m_Triggers.Find((t) => { return t.co == m_curCo; });
                    trigger.onExit();
                }
                m_Triggers[index].onEnter();
                m_curCo = m_Triggers[index].co;
            }
        }
    }
}
