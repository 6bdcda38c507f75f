/*
 * Plays a timed sequence of steps, each showing its main object and toggling its listed objects,
 * then loads the Main scene after every step has run.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ActiveList{
	public GameObject main; 
	public GameObject[] activeList;
	public GameObject[] deactiveList;
	public float time = 5;
}

public class CameraActiveList : MonoBehaviour {
	
	
	public ActiveList[] list;
	IEnumerator Start(){
		for(int i = 0;i < list.Length;i++){
			// Hides the previous step's main object before showing this one.
			if(i > 0)
				list[i-1].main.SetActive(false);
			list[i].main.SetActive(true);
			for (int v = 0; v < list[i].activeList.Length; v++) {
				list[i].activeList[v].SetActive(true);
			}
			for(int a = 0;a < list[i].deactiveList.Length;a++)
				list[i].deactiveList[a].SetActive(false);
			yield return new WaitForSeconds(list[i].time);
		}
		Debug.Log("finish");
		Application.LoadLevel("Main");
	}
}
