/*
 * A MonoBehaviour whose Start and Update callbacks have empty bodies, so attaching it to an object
 * adds no behaviour.
 */
using UnityEngine;


public class DistanceGauge : MonoBehaviour
{
	void Start ()
	{
	}


	void Update ()
	{
	}

}
