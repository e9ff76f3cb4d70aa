/*
 * Pairs a transform with a position that its constructor sets to (.2, .3, 190).
 */
using UnityEngine;

[System.Serializable]
public class ObjectsAlign
{
	public Transform objT;
	public Vector3 position ;
	ObjectsAlign()
	{
		position = new Vector3(.2f, .3f, 190);
	}
}
