using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;//for List
using System.Linq;//For the Linq extension

/// <summary>
/// This class provides an 'OnMainThread' class where all code within its Update function will be executed in the context of the unity Main Thread. Chain it to a GameObject to use.
/// </summary>
public class DoOnMainThread : MonoBehaviour
{
    public static readonly Queue<Action> ExecuteOnMainThread = new Queue<Action>();

    /// <summary>
    /// Runs every queued action, including ones added during the loop. If an action throws, the
    /// rest wait for the next frame.
    /// </summary>
    public virtual void Update()
    {
        //while there are tasks in the queue
        while (ExecuteOnMainThread.Count > 0)
        {
            //Take each task and execute
            ExecuteOnMainThread.Dequeue().Invoke();
        }
    }
}
