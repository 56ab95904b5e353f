// Stand-in for NGUI's EventDelegate: a callback or a script method, run in list order (NGUI cannot be had here).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    private Callback callback;
    private MonoBehaviour target;
    private string methodName;

    public EventDelegate(Callback call)
    {
        callback = call;
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    private object Target
    {
        get { return callback != null ? callback.Target : target; }
    }

    private string Method
    {
        get { return callback != null ? callback.Method.Name : methodName; }
    }

    public void Execute()
    {
        if (callback != null)
        {
            callback();
        }
        else if (target != null)
        {
            // Only a parameterless instance method of that name is looked up here, while NGUI's
            // EventDelegate can also call methods that take parameters.
            MethodInfo m = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try
            {
                m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    internal bool Same(EventDelegate other)
    {
        return ReferenceEquals(Target, other.Target) && Method == other.Method;
    }

    internal EventDelegate CopyFor(Dictionary<object, object> map)
    {
        object mapped;
        if (callback != null)
        {
            if (callback.Target != null && map.TryGetValue(callback.Target, out mapped))
            {
                return new EventDelegate((Callback)Delegate.CreateDelegate(typeof(Callback), mapped, callback.Method));
            }
            return new EventDelegate(callback);
        }
        return new EventDelegate(target != null && map.TryGetValue(target, out mapped) ? (MonoBehaviour)mapped : target, methodName);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        return Add(list, new EventDelegate(callback));
    }

    public static EventDelegate Add(List<EventDelegate> list, EventDelegate del)
    {
        foreach (EventDelegate existing in list)
        {
            if (existing.Same(del))
            {
                return existing;
            }
        }
        list.Add(del);
        return del;
    }

    public static void Execute(List<EventDelegate> list)
    {
        for (int i = 0; i < list.Count;)
        {
            EventDelegate del = list[i];
            UnityEngine.Object owner = del.Target as UnityEngine.Object;
            if (owner is null || owner != null)
            {
                del.Execute();
            }
            if (i >= list.Count)
            {
                break;
            }
            if (list[i] != del)
            {
                continue;
            }
            i++;
        }
    }
}
