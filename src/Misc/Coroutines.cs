/*
 * Runs the given action once, after waiting the given number of seconds, when started as a
 * coroutine.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Misc
{
    public static class Coroutines
    {
        public static IEnumerator Delayed(Action routine, float delay)
        {
            yield return new WaitForSeconds(delay);
            routine();
        }
    }
}
