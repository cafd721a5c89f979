/*
 * Implemented by objects that vanish by scaling; provides the coroutine and a method that starts
 * it.
 */
using System.Collections;

public interface IScaleDissaperable {
	IEnumerator DissapearUsingScale();
	
	void StartDissapearingCoroutine();
}
