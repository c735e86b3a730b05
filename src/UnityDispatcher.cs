using System;
using System.Collections.Generic;

/// <summary>
/// Runs queued actions on its next Update.
/// </summary>
public class UnityDispatcher : UnitySingleton<UnityDispatcher>
{
    private readonly Queue<Action> _actions = new Queue<Action>();

    public static void Invoke(Action action)
    {
        Instance._actions.Enqueue(action);
    }

    private void Update()
    {
        while (_actions.Count > 0)
        {
            _actions.Dequeue()();
        }
    }
}
