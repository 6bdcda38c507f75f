// The host's part: the game's scenes and Resources prefabs, built in code as the editor would lay
// them out. Art is blank placeholders: no meshes, clips of 1 s.
using UnityEngine;

public static class Scenes
{
	/// <summary>Clears the engine, registers the prefabs and both scenes, and builds the named one.</summary>
	public static void Load(string scene)
	{
		Engine.Clear();
		Prefabs();
		Engine.AddScene("Intro", Intro);
		Engine.AddScene("Main", Main);
		if (scene == "Intro")
			Intro();
		else
			Main();
	}

	static void Intro()
	{
		new GameObject("Intro").AddComponent<CameraActiveList>().list = new[] { Shot(1), Shot(2) };
	}

	static ActiveList Shot(int i) => new ActiveList
	{
		main = Hidden("Shot" + i),
		activeList = new[] { Hidden("Show" + i) },
		deactiveList = new[] { new GameObject("Hide" + i) },
		time = 1,
	};

	static GameObject Hidden(string name)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// The floor spans x -10..10, z -8..22 with its top at y 0; StartPos stands on it at (0, 0, 2).
	/// Ahead (+z) lie the prop, the bridge piece and the altar trigger; to the right door trigger 1,
	/// behind it door trigger 2; to the left the edge, with the Ground trigger below.
	/// </summary>
	static void Main()
	{
		new GameObject("Main Camera").AddComponent<CameraController>()._X = 0;
		var layout = new GameObject("GameLayoutInstance");
		AudioSource music = layout.AddComponent<AudioSource>();
		GameLayoutInstance game = layout.AddComponent<GameLayoutInstance>();
		game._backGround01 = music.clip = new AudioClip("background1");
		game._backGround02 = new AudioClip("background2");
		music.Play();
		game._AltarObj = Make("Altar", new Vector3(0, -35, 0)).transform;
		game._door1 = Make("Door1", new Vector3(6, 0, 2)).transform;
		game._door2 = Make("Door2", new Vector3(6, 0, -2)).transform;
		Make("StartPos", new Vector3(0, 0, 2));
		Box(Make("Floor", new Vector3(0, -0.5f, 7)), new Vector3(20, 1, 30), false);
		Box(Make("Ground", new Vector3(0, -20, 7)), new Vector3(200, 20, 200), true).tag = "Ground";
		Trigger("Prop", "Prop", new Vector3(0, 0.5f, 7));
		Trigger("BrokenBridge", "BrokenBridge", new Vector3(0, 0.5f, 12)).AddComponent<BrokenBridge>();
		Trigger("AltarTrigger", "Altar", new Vector3(0, 0.5f, 17));
		Trigger("doorTrigger1", "Altar", new Vector3(5, 0.5f, 2));
		Trigger("doorTrigger2", "Altar", new Vector3(4, 0.5f, -2));
		GameObject prop = Trigger("Prop", "Prop", Vector3.zero);
		Engine.AddPrefab(null, prop);
		Make("PropSpawner", new Vector3(-6, 0.5f, 18)).AddComponent<CreatePropManager>()._PropRes = prop;
		GameObject crowd = new GameObject("Crowd");
		crowd.AddComponent<RandomStartAnim>().anim = new[] { Walker("Walker1", crowd), Walker("Walker2", crowd) };
	}

	static Animation Walker(string name, GameObject crowd)
	{
		Animation walk = Make(name, new Vector3(0, 0, 20), crowd.transform).AddComponent<Animation>();
		walk.Play("walk");
		return walk;
	}

	static void Prefabs()
	{
		GameObject role = Prefab("Roles/Role", "Role");
		RoleController controller = role.AddComponent<RoleController>();
		controller._RoleAni = role.AddComponent<Animation>();
		controller._ModelRoot = Make("Model", Vector3.zero, role.transform).transform;
		foreach (var field in typeof(RoleController).GetFields())
			if (field.FieldType == typeof(AudioClip))
				field.SetValue(controller, new AudioClip(field.Name));
		Prefab("Prefab/Effects/Soul", "Soul");
		Prefab("Prefab/Effects/CollectSouls", "CollectSouls");
		Prefab("Prefab/ChangeToCube/PersionCube", "PersionCube");
		Prefab("Prefab/ChangeToCube/Effect", "Effect").AddComponent<DelayDestroy>();
	}

	static GameObject Prefab(string path, string name)
	{
		var go = new GameObject(name);
		Engine.AddPrefab(path, go);
		return go;
	}

	static GameObject Make(string name, Vector3 position, Transform parent = null)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = position;
		return go;
	}

	static GameObject Trigger(string name, string tag, Vector3 position)
	{
		GameObject go = Make(name, position);
		Box(go, Vector3.one, true).tag = tag;
		return go;
	}

	static BoxCollider Box(GameObject go, Vector3 size, bool isTrigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = isTrigger;
		return box;
	}
}
