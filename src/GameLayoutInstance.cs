/*
 * Creates player roles from a prefab in Resources, tracks them by ID, and handles a role's death.
 * After a delay it respawns the player at a recorded position. It then plays back a soul effect
 * that rises while the camera steps back through recorded positions, with LateUpdate driving that
 * playback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameLayoutInstance : MonoBehaviour {

	public static GameLayoutInstance _instance; 

	public static GameLayoutInstance GetInstance()   
	{   
		return _instance;   
	}

	public Transform _AltarObj;
	public Transform _door1;
	public Transform _door2;

	public AudioClip _backGround01;
	public AudioClip _backGround02;

	int _createRoleCount = 0;

	/// <summary>
	/// Live roles keyed by _roleID; an entry is removed when its role reports its death.
	/// </summary>
	Dictionary<int, RoleController> _roleMap = new Dictionary<int, RoleController>();
	

	RoleController _Player;

	public List<Vector3> _LastEffectivePos = new List<Vector3>();
	public List<Vector3> _RoleRecordPosList = new List<Vector3>();
	public List<Vector3> _CameraRecordPosList = new List<Vector3>();
	public List<float> _delayTime = new List<float>();

	Vector3 _SoulStartPos = Vector3.zero;
	Vector3 _SoulPos = Vector3.zero;
	Transform _SoulEffect;
	bool _IsPlayback;
	int _PlaybackIndex;
	float _temTime;
	float _MinNum;

	void Awake() {
		_instance = this;   
	}

	void Start () {


		Vector3 pos = Vector3.zero;
		// Spawns the first player at StartPos, or at the origin with a logged error if it is
		// absent.
		GameObject tempGo = GameObject.Find("StartPos");
		if (tempGo == null) {
			Debug.LogError("startPos == null");
		} else {
			pos = tempGo.transform.position;
		}
		_Player = createRole (RoleType.PLAYER, pos);
	}

	public void CreateNewRole(Vector3 pos) {
		RoleController tempRole = createRole  (RoleType.PLAYER, pos);
		tempRole._IsControll = false;

	}

	RoleController createRole(RoleType type, Vector3 pos) {
		_createRoleCount++;
		GameObject go = (GameObject)Instantiate(Resources.Load("Roles/Role"), pos, Quaternion.identity);
		go.transform.name = string.Format("Name:{0} Index:{1}","Role ", _createRoleCount);
		RoleController newRole = go.GetComponent<RoleController>();
		newRole.InitialRole (type, _createRoleCount);
		// A death removes the role here and starts the respawn sequence.
		newRole._OnDeathCallback += OnDeathCallback;

		if (type == RoleType.FOLLOWPLAYER) {
			newRole._FollowTarget = _Player;
		}

		_roleMap [newRole._roleID] = newRole;
		return newRole;
	}

	void OnDeathCallback(RoleController role) {
		if (_roleMap.ContainsKey (role._roleID)) {
			_roleMap.Remove(role._roleID);
		}

		StartCoroutine (RespawnAndPlayback (role.transform.position));
	}

	IEnumerator RespawnAndPlayback (Vector3 pos){
		yield return new WaitForSeconds(1.5f);

		Vector3 lastEffectivePos = Vector3.zero;
		float dis = float.MaxValue;
		for (int i = 0; i < _LastEffectivePos.Count; i++) {
			float posDis = Vector3.Distance (pos, _LastEffectivePos [i]);
			// Picks the nearest recorded position farther than 6 units from the death point; e.g.
			// at distances 4, 9 and 12 it chooses the one at 9.
			if (posDis < dis && posDis > 6) {
				dis = posDis;
				lastEffectivePos = _LastEffectivePos [i];
			}

		}

		// With no qualifying point, falls back to the last recorded one; a chosen point exactly at
		// the origin also triggers this.
		if (lastEffectivePos == Vector3.zero) {
			lastEffectivePos = _LastEffectivePos[_LastEffectivePos.Count - 1];
		}



		_Player = createRole (RoleType.PLAYER, lastEffectivePos);

		GameObject go = (GameObject)Instantiate(Resources.Load("Prefab/Effects/Soul"));
		go.transform.position = pos;
		_SoulStartPos = pos;
		_SoulPos = _SoulStartPos;
		_SoulEffect = go.transform;
		CameraController.GetInstance()._Target = go.transform;
		_IsPlayback = true;
		_PlaybackIndex = 0;
	}



	// Update is called once per frame
	void LateUpdate () {

		if (_IsPlayback) {
			// The soul rises 10 units per second; steps start once it is over 25 units from its
			// start.
			_SoulPos.y += Time.deltaTime * 10;
			_SoulEffect.position = _SoulPos;
			if(Vector3.Distance(_SoulEffect.position, _SoulStartPos) > 25)
			{
				_temTime += Time.deltaTime;

				// Delays are read newest-first; each step waits its delay until the index reaches
				// the last entry.
				if(_delayTime.Count - 1 > _PlaybackIndex)
				{
					if(_temTime < _delayTime[_delayTime.Count - 1 - _PlaybackIndex])
						return;
					else
						_temTime = 0;
				}
				


				// Moves the camera to recorded positions newest-first; e.g. with 3 entries in each
				// list it shows indices 2 and 1, then ends playback.
				if(_RoleRecordPosList.Count - 1 > _PlaybackIndex && _CameraRecordPosList.Count - 1 > _PlaybackIndex)
				{
					CameraController.GetInstance().transform.position = _CameraRecordPosList[_CameraRecordPosList.Count - 1 - _PlaybackIndex];

					_PlaybackIndex ++;
				}
				else
				{
					// Ends playback, removing the soul and returning the camera to orbit the new
					// player.
					_PlaybackIndex = 0;
					_RoleRecordPosList.Clear();
					_CameraRecordPosList.Clear();
					_IsPlayback = false;
					Destroy(_SoulEffect.gameObject);
					_Player._IsControll = false;
					CameraController.GetInstance()._Target = _Player.transform;
					CameraController.GetInstance()._isLookTarget = false;
					_Player.SetRoleAni(RoleAniState.WARSHOP);
				}
			}
		}

		
	}

	public void SetBackGroundMusic2()
	{
		// Switches the attached AudioSource to the second background clip and restarts playback.
		AudioSource audioS = transform.GetComponent<AudioSource>();
		audioS.clip = _backGround02;
		audioS.Play();
	}
}
