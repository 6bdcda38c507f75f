/*
 * Orbits the camera around a target using mouse movement and scroll-wheel zoom, or only aims at
 * the target while _isLookTarget is set. A static instance lets other scripts change its target.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

	public static CameraController _instance;   

	public static CameraController GetInstance()   
	{   
		return _instance;   
	}
	[HideInInspector]
	public bool _isLookTarget;
	public Transform _Target;
	public float _Height = 0.5f;
	public float _Distance = 5.0f;
	public float _X = -13;
	public float _Y = 10;
	public float _SpeedX = 5;
	public float _SpeedY = 5;
	public float _MaxLimitY = 50;
	public float _MinLimitY = 0.0f;
	public float _MinDistance = 1.5f;
	public float _MaxDistance = 5.0f;
	public float _ZoomSpeed = 2.0f;
	Quaternion _Rotation;
	
	void Awake() {
		_instance = this;   
	}
	
	void Start () {
		_Rotation = Quaternion.Euler(_Y, _X, 0);
		transform.rotation = _Rotation;
	}
	
	void LateUpdate () {
		if(_Target == null)
			return;

		if (_isLookTarget) {
			transform.LookAt(_Target);
			return;
		}

		_X += Input.GetAxis("Mouse X") * _SpeedX ;
		_Y -= Input.GetAxis("Mouse Y") * _SpeedY;
		
		// Clamps pitch so the camera stays between _MinLimitY and _MaxLimitY degrees.
		_Y = Mathf.Clamp(_Y, _MinLimitY, _MaxLimitY);

		_Rotation = Quaternion.Euler(_Y, _X, 0);
		transform.rotation = _Rotation;
		
		_Distance -= Input.GetAxis("Mouse ScrollWheel") * _ZoomSpeed * 0.01f;
		_Distance = Mathf.Clamp(_Distance, _MinDistance, _MaxDistance);
		
		
		// Places the camera _Distance behind and _Height above the target along the current
		// rotation; e.g. with no rotation and default values the offset is (0, 0.5, -5).
		transform.position = _Rotation * new Vector3(0, _Height, -_Distance) + _Target.position;
	}
}
