using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The animator behaviour that passes state enter and exit, by full path hash, to a listener.
/// </summary>
public class StateMachine : StateMachineBehaviour
{
    public interface Listener
    {
        void OnStateEnter(int stateHash);
        void OnStateExit(int stateHash);
    }

    private Listener _listener;

    public void SetListener(Listener listener)
    {
        _listener = listener;
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _listener?.OnStateEnter(stateInfo.fullPathHash);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _listener?.OnStateExit(stateInfo.fullPathHash);
    }

    /// <summary>
    /// The full path hash of "Base Layer.&lt;value name&gt;" for each value of the enum.
    /// </summary>
    public static Dictionary<int, T> GenerateStatesHashes<T>() where T : struct, Enum
    {
        var hashes = new Dictionary<int, T>();
        foreach (T value in Enum.GetValues(typeof(T)))
        {
            hashes[Animator.StringToHash("Base Layer." + value)] = value;
        }
        return hashes;
    }
}
