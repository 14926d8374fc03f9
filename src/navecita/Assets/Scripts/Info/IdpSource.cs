/*
 * Declares IdpSource, a MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Events;

public class IdpSource : MonoBehaviour
{
	void Start()
	{
	}
	void Update()
	{

	}
}
