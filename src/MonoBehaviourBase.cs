/*
 * Base behaviour with a coroutine helper that waits one frame and then calls the given action.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MonoBehaviourBase : MonoBehaviour {
    public MonoBehaviourBase() {

    }
    
    protected IEnumerator WaitOneFrameBeforeAction(System.Action func) {
        yield return null;
        func();
    }
}
