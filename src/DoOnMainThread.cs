using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;//for List
using System.Collections.Concurrent;
using System.Linq;//For the Linq extension

/// <summary>
/// This class provides an 'OnMainThread' class where all code within its Update function will be executed in the context of the unity Main Thread. Chain it to a GameObject to use.
/// </summary>
public class DoOnMainThread : MonoBehaviour
{
    public static readonly ConcurrentQueue<Action> ExecuteOnMainThread = new ConcurrentQueue<Action>();

    /// <summary>
    /// Runs every queued action, including ones added during the loop. If an action throws, the
    /// rest wait for the next frame.
    /// </summary>
    public virtual void Update()
    {
        //while there are tasks in the queue
        Action _task;
        while (ExecuteOnMainThread.TryDequeue(out _task))
        {
            //Take each task and execute
            _task.Invoke();
        }
    }
}
