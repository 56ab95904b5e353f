/*
 * Dispatches named notifications to registered components by calling the method of the same name
 * through SendMessage. Destroyed observers are dropped before each dispatch, and a component added
 * twice is messaged twice.
 */
using System.Collections.Generic;
using UnityEngine;

public class NotificationCenter
{
    public static NotificationCenter DefaultCenter = new NotificationCenter();

    private Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

    public void AddObserver(Component observer, string name)
    {
        if (!observers.ContainsKey(name))
        {
            observers[name] = new List<Component>();
        }
        observers[name].Add(observer);
    }

    public void PostNotification(Component sender, string name)
    {
        if (!observers.ContainsKey(name))
        {
            return;
        }
        observers[name].RemoveAll(observer => observer == null);
        // Iterating over a copy lets observers register during dispatch.
        foreach (Component observer in observers[name].ToArray())
        {
            observer.SendMessage(name);
        }
    }
}
