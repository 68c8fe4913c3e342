/*
 * A static event bus keyed by GameEventType. Receive lazily creates one synchronized subject per
 * type and hands out read-only views of it. Publish pushes a value into that subject through
 * reflection. Publish silently drops events for a type nobody has received yet, so subscribers
 * must register first. The first Receive for a type fixes its payload type, and the static map
 * keeps subjects alive for the whole run.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
public static class GameMessageBroker
{
    private static readonly Dictionary<GameEventType, object> notifiers = new Dictionary<GameEventType, object>();

    public static void Publish(GameEventType type, object data = null)
    {
        object subject;
        if (!notifiers.TryGetValue(type, out subject))
        {
            return;
        }
        try
        {
            // OnNext is found by reflection because the stored subject's element type is unknown
            // here. If data does not fit that type, Invoke throws; the error is logged and then
            // rethrown to the caller.
            subject.GetType().GetMethod("OnNext").Invoke(subject, new object[] { data });
        }
        catch(System.Exception e)
        {
            Debug.LogError("Publish GameMessageBroker Error " + e + " type " + type.ToString());
            throw;
        }
        
    }

    public static IObservable<T> Receive<T>(GameEventType type)
    {
        object subject;
        if (!notifiers.TryGetValue(type, out subject))
        {
            subject = new Subject<T>().Synchronize();
            notifiers.Add(type, subject);
        }
        // The cast throws InvalidCastException if this type was first registered with a different
        // T.
        return ((IObservable<T>) subject).AsObservable();
    }

    public static IObservable<Unit> Receive(GameEventType type)
    {
        object subject;
        if (!notifiers.TryGetValue(type, out subject))
        {
            subject = new Subject<Unit>().Synchronize();
            notifiers.Add(type, subject);
        }

        // If the type was first registered with a non-Unit payload, the cast fails. The error is
        // logged and a fresh, unconnected subject is returned, so that subscriber never receives
        // anything.
        try
        {
            return ((IObservable<Unit>)subject).AsObservable();
        }
        catch (System.Exception e)
        {
            Debug.LogError("Receive GameMessageBroker Error " + e + " type " + type.ToString());
            
        }
        return new Subject<Unit>().Synchronize();
    }
}
