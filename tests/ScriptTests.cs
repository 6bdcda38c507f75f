/*
 * Each test starts from a cleared or freshly loaded scene, adds components, sets input axes and
 * steps the engine at a fixed 1/60 second per frame. It then checks the components' fields and
 * transforms. Run turns a duration into whole frames, and Log captures console output written
 * during an action.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time, each from a cleared scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Scripts on objects of their own, run through the frames.</summary>
public class ScriptTests
{
	internal static void Run(float seconds)
	{
		// The duration is rounded to frames, so 0.45 s runs 27 frames and 0.1 s runs 6.
		for (int i = 0; i < Math.Round(seconds * 60); i++)
			Engine.Frame(1 / 60f);
	}

	internal static string Log(Action action)
	{
		TextWriter console = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		// The finally block restores the previous writer even if the action throws, so later
		// output is not captured.
		try { action(); } finally { Console.SetOut(console); }
		return log.ToString();
	}

	[Fact]
	public void CameraOrbitsClampsPitchZoomsAndOnlyTurnsInLookMode()
	{
		Engine.Clear();
		CameraController camera = new GameObject("Camera").AddComponent<CameraController>();
		camera._Target = new GameObject("Target").transform;
		camera._Target.position = new Vector3(1, 2, 3);
		Engine.SetInput("Mouse X", 1);
		Engine.SetInput("Mouse Y", -20);
		Engine.SetInput("Mouse ScrollWheel", 50);
		Run(1 / 60f);
		Assert.Equal(-8, camera._X, 3);
		Assert.Equal(50, camera._Y, 3);
		// Scrolls of 50 and -1000 give distances of 4 and 5, so these are the bounds the test
		// expects zoom to reach.
		Assert.Equal(4, camera._Distance, 3);
		Assert.Equal(Quaternion.Euler(50, -8, 0) * new Vector3(0, 0.5f, -4) + new Vector3(1, 2, 3), camera.transform.position);

		Engine.SetInput("Mouse X", 0);
		Engine.SetInput("Mouse ScrollWheel", -1000);
		Run(1 / 60f);
		Assert.Equal(5, camera._Distance, 3);

		Engine.SetInput("Mouse X", 1);
		// With look mode on, Mouse X stays at 1, yet the test expects _X and the position to stay
		// unchanged while the camera faces the moved target.
		camera._isLookTarget = true;
		Vector3 before = camera.transform.position;
		camera._Target.position = new Vector3(10, 0, 0);
		Run(1 / 60f);
		Assert.Equal(-8, camera._X, 3);
		Assert.Equal(before, camera.transform.position);
		Assert.True(Vector3.Dot(camera.transform.forward, (camera._Target.position - before) / Vector3.Distance(camera._Target.position, before)) > 0.999f);
	}

	[Fact]
	public void ShakeStartsAfterItsDelayLastsItsTimeThenCallsBack()
	{
		Engine.Clear();
		SwitchCamera shake = new GameObject("Camera").AddComponent<SwitchCamera>();
		bool over = false;
		shake.SetShakeCamera(1, 0.5f, () => over = true);
		// The 27 frames end just before the 0.5 s delay, and 6 more pass it. At 81 frames (1.35 s)
		// the shake is still within its 1 s, and at 93 frames it has ended.
		Run(0.45f);
		Assert.Equal(Vector3.zero, shake.transform.position);
		Run(0.1f);
		Vector3 shaken = shake.transform.position;
		Assert.NotEqual(Vector3.zero, shaken);
		Run(0.8f);
		Assert.False(over);
		Assert.NotEqual(shaken, shake.transform.position);
		Run(0.2f);
		Assert.True(over);
		Run(0.2f);
		Assert.Equal(Vector3.zero, shake.transform.position);
	}

	[Fact]
	public void DelayDestroyRemovesItsObjectAfterItsTime()
	{
		Engine.Clear();
		var go = new GameObject("Effect");
		go.AddComponent<DelayDestroy>()._Time = 0.5f;
		Run(0.45f);
		Assert.NotNull(GameObject.Find("Effect"));
		Run(0.1f);
		Assert.Null(GameObject.Find("Effect"));
		// This uses Unity's equality, under which a destroyed object compares equal to null.
		Assert.True(go == null);
	}

	[Fact]
	public void RandomStartAnimStartsEachClipAtARandomTimeAtHalfSpeed()
	{
		Scenes.Load("Main");
		Run(1 / 60f);
		Animation[] anim = GameObject.Find("Crowd").GetComponent<RandomStartAnim>().anim;
		Assert.All(anim, a => Assert.Equal(0.5f, a["walk"].speed));
		Assert.All(anim, a => Assert.InRange(a["walk"].time, 0, 1.01f));
		Assert.NotEqual(anim[0]["walk"].time, anim[1]["walk"].time);
	}
}
