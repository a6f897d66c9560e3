/*
 * Contract for a tutorial step: one coroutine runs when the step starts and one when it ends.
 */
using System.Collections;

namespace Tutorial
{
    public abstract class SingleTutorialStep
    {
        public abstract IEnumerator Begin();
        public abstract IEnumerator End();
    }
}
