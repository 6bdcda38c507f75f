using UnityEngine;

public class RandomStartAnim : MonoBehaviour {

	public Animation[] anim;
	public string animName = "walk";
	// Use this for initialization
	void Start () {
		foreach (var item in anim) {
			// Random.value is in 0..1, so each clip starts up to one second in and clips fall out
			// of step.
			item[animName].time = Random.value;
			item[animName].speed = 0.5f;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
