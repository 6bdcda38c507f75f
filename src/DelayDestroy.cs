/*
 * Destroys its own GameObject once _Time seconds have accumulated.
 */
using UnityEngine;

public class DelayDestroy : MonoBehaviour {

	public float _Time = 1;
	float _temTime;
	void Update () {

		_temTime += Time.deltaTime;
		if(_temTime >= _Time)
			Destroy (gameObject);
	}
}
