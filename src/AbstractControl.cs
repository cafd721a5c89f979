/*
 * Abstract base that declares CheckInputs as an IEnumerator, so implementations run as coroutines.
 */
using System.Collections;
public abstract class AbstractControl
{
    public abstract IEnumerator CheckInputs();
}
