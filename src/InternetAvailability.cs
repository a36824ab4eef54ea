/*
 * Tests connectivity by pinging IpForPing from a coroutine polled every frame. A finished ping
 * with a time above zero raises OnInternetAvailable. A finished ping with zero or less, or no
 * reply within MaxPingDelayMillisecond of wall-clock time, raises OnInternetNotAvailable. Each
 * call raises one of the events once, and nothing happens when it has no subscribers.
 */
using UnityEngine;
using System;
using System.Collections;

public class InternetAvailability : MonoBehaviour
{
	public string IpForPing = "203.0.113.10";
	public float  MaxPingDelayMillisecond = 5000;
    public delegate void DoItIfInternetIsAvailable();
	public event DoItIfInternetIsAvailable OnInternetAvailable;
	
	public delegate void DoItIfInternetIsNotAvailable();
	public event DoItIfInternetIsNotAvailable OnInternetNotAvailable;

	public void CheckInternetAvailability ()
	{
		StartCoroutine(IsInternetAvailable());
	}

	IEnumerator IsInternetAvailable()
	{
		bool IsInternetReachable = false;

		DateTime startTime = DateTime.Now;

		Ping ping = new Ping(IpForPing);

		while (true)
		{
			if (ping.isDone)
			{
				if (ping.time>0)
				{
					IsInternetReachable = true;
					break;
				}
				else
				{
					IsInternetReachable = false;
					break;
				}
			}
			if(DateTime.Now.Subtract(startTime).TotalMilliseconds > MaxPingDelayMillisecond)
			{
				IsInternetReachable = false;
				break;
			}
			yield return null;
		}

		if(IsInternetReachable)
		{
			if(OnInternetAvailable != null)
				OnInternetAvailable();
		}
		else
		{
			if(OnInternetNotAvailable != null)
				OnInternetNotAvailable();
		}

		yield return null;
	}

}
