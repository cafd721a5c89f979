/*
 * Uses the Windows performance counter from kernel32 to time 1000 lookups of the player by tag
 * against 1000 lookups by name, each followed by fetching its ControlHandler. It then prints the
 * average counter ticks per lookup for both.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class Benchmark : MonoBehaviour {
	[DllImport("kernel32")]
	private static extern bool QueryPerformanceCounter(ref long perfCount);
	
	private delegate int TestDelegate(float cos);

	void Start () {
		TestDelegate concreteDelegate = ConcreteMethod;
		Transform playerTrans = GetComponent<Transform>();
	
		long start = 0, end = 0, end2 = 0;
		int times = 1000; 

		QueryPerformanceCounter(ref start);

		for (int i = 0; i < times; i++)
        {
			GameObject player = GameObject.FindGameObjectWithTag("Player");
            ControlHandler controlHandlerScript = player.GetComponent<ControlHandler>();

			long after = 0; 
			QueryPerformanceCounter(ref after);
			end= after - start;
        }

		QueryPerformanceCounter(ref start);

		for (int j = 0; j < times; j++){
			GameObject player = GameObject.Find("Player");
            ControlHandler controlHandlerScript = player.GetComponent<ControlHandler>();

			long after = 0; 
			QueryPerformanceCounter(ref after);
			end2 = after - start;
		}

		// end and end2 hold the ticks from the loop's start to its last pass; dividing by times
		// gives counter ticks per pass, not seconds.
		end /= times;
		end2 /= times;
		
		print (end);
		print (end2);
	}

	int ConcreteMethod(float nieWazne)
	{
		return 5;
	}

	// Update is called once per frame
	void Update () {
		
	}
}
