using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Calls a function after a delay, as a coroutine: StartCoroutine(DelayCallFun.DoDelay(f, 0.1f)).
/// </summary>
public static class DelayCallFun
{
    public static IEnumerator DoDelay(Action func, float delay)
    {
        yield return new WaitForSeconds(delay);
        func();
    }
}
