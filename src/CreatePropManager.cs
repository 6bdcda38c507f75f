/*
 * Spawns a copy of _PropRes at this object's position every _createLoopTime seconds, resetting the
 * timer after each spawn.
 */
using UnityEngine;

public class CreatePropManager : MonoBehaviour {

	public GameObject _PropRes;
	public float _createLoopTime = 5;

	float _temTime;

	// Update is called once per frame
	void Update () {

		_temTime += Time.deltaTime;
		if (_temTime >= _createLoopTime) {
			_temTime = 0;
			CreateProp();
		}
	}

	void CreateProp() {
		Instantiate(_PropRes, transform.position, Quaternion.identity);
	}
}
