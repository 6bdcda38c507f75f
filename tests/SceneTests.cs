using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static ScriptTests;

/// <summary>The scripts in the example's scenes, and the rules they rest on.</summary>
public class SceneTests
{
	const float Frame = 1 / 60f;

	/// <summary>
	/// This is null when no live object has that name, since Find skips destroyed, inactive and
	/// prefab objects.
	/// </summary>
	static RoleController Role(int index) => GameObject.Find($"Name:Role  Index:{index}")?.GetComponent<RoleController>();

	static RoleController StartMain()
	{
		Scenes.Load("Main");
		// Six frames (0.1 s) run before the first role is looked up.
		Run(0.1f);
		return Role(1);
	}

	/// <summary>Walks left off the floor's edge into the Ground trigger; returns the death point.</summary>
	static Vector3 FallToDeath(RoleController role)
	{
		Engine.SetInput("Horizontal", -1);
		// The loop runs at most 240 frames (4 s). The assertion below fails if the role has not
		// died by then.
		for (int i = 0; i < 240 && role.GetRoleAniState() != RoleAniState.DEATH; i++)
			Run(Frame);
		Engine.SetInput("Horizontal", 0);
		Assert.Equal(RoleAniState.DEATH, role.GetRoleAniState());
		return role.transform.position;
	}

	static void AssertAt(Vector3 expected, Transform actual) => AssertAt(expected, actual.position);

	/// <summary>
	/// Only x and z are compared, to two decimals. Height is left out.
	/// </summary>
	static void AssertAt(Vector3 expected, Vector3 actual)
	{
		Assert.Equal(expected.x, actual.x, 2);
		Assert.Equal(expected.z, actual.z, 2);
	}

	[Fact]
	public void SpawnMakesThePlayerAtStartPosAndTheCameraFollowsIt()
	{
		RoleController role = StartMain();
		Assert.Equal(new Vector3(0, 0, 2), role.transform.position);
		Assert.Same(role.transform, CameraController.GetInstance()._Target);
	}

	[Fact]
	public void SpawnWithoutStartPosLogsItAndUsesTheOrigin()
	{
		Scenes.Load("Main");
		GameObject.Find("StartPos").SetActive(false);
		Assert.Contains("startPos == null", Log(() => Run(0.1f)));
		Assert.Equal(Vector3.zero, Role(1).transform.position);
	}

	[Fact]
	public void WalkMovesAlongTheCameraYawAndTurnsTheModelThenIdles()
	{
		RoleController role = StartMain();
		CameraController.GetInstance()._X = 90;
		Engine.SetInput("Horizontal", 1);
		// Over 30 frames the role goes from z = 2 to z = -3, which is 5 units. Equal compares
		// through Vector3's == and so allows 1e-5.
		Run(0.5f);
		Assert.Equal(new Vector3(0, 0, -3), role.transform.position);
		Assert.Contains("run", Engine.Playing(role.gameObject));
		Assert.Contains("walking", Engine.Playing(role.gameObject));
		Assert.True((role._ModelRoot.localRotation * Vector3.forward).x > 0.9f);
		Engine.SetInput("Horizontal", 0);
		Run(Frame);
		Assert.Equal(RoleAniState.STAND, role.GetRoleAniState());
		Assert.True(role._RoleAni.IsPlaying("idle"));
	}

	[Fact]
	public void JumpChainsItsClipsInTheAirRecordsTheFallAndLandsToIdle()
	{
		RoleController role = StartMain();
		GameLayoutInstance game = GameLayoutInstance.GetInstance();
		// The first frame's lift leaves the floor within the ground check's reach, so Jump is held
		// for a second frame.
		Engine.SetInput("Jump", 1);
		Run(2 * Frame);
		Engine.SetInput("Jump", 0);
		var states = new List<RoleAniState> { role.GetRoleAniState() };
		// Only changes are recorded, so the list ends as the order of distinct states.
		for (int i = 0; i < 70; i++)
		{
			Run(Frame);
			if (states.Last() != role.GetRoleAniState())
				states.Add(role.GetRoleAniState());
			// Each list gains one entry per loop frame, so it holds 31 after i = 30.
			if (i == 30)
			{
				Assert.InRange(role.transform.position.y, 2, 3);
				Assert.Equal(i + 1, game._delayTime.Count);
				Assert.Equal(i + 1, game._RoleRecordPosList.Count);
				Assert.Equal(i + 1, game._CameraRecordPosList.Count);
			}
		}
		Assert.Equal(new[] { RoleAniState.JUMP_BEGGIN, RoleAniState.JUMP_DOWN, RoleAniState.JUMP_END, RoleAniState.STAND }, states);
		AssertAt(new Vector3(0, 0, 2), role.transform);
		Assert.InRange(role.transform.position.y, 0, 0.3f);
		Assert.True(role._RoleAni.IsPlaying("idle"));
		Assert.Empty(game._delayTime);
		AssertAt(new Vector3(0, 0, 2), game._LastEffectivePos.Last());
	}

	[Fact]
	public void DeathRemovesTheRoleThenRespawnsAtACheckpointAfterTheReplay()
	{
		RoleController role = StartMain();
		GameLayoutInstance game = GameLayoutInstance.GetInstance();
		CameraController camera = CameraController.GetInstance();
		Vector3 death = FallToDeath(role);
		Assert.Contains("death_sand", Engine.Playing(role.gameObject));
		Assert.Contains("death", Engine.Playing(role.gameObject));
		Assert.True(camera._isLookTarget);
		Vector3 checkpoint = game._LastEffectivePos.Last();
		List<Vector3> replay = game._CameraRecordPosList.ToList();
		// After 63 frames the role's object is destroyed and so equals null.
		Run(1.05f);
		Assert.True(role == null);
		Run(1.5f);
		RoleController next = Role(2);
		AssertAt(checkpoint, next.transform);
		GameObject soul = GameObject.Find("Soul");
		Assert.Same(soul.transform, camera._Target);
		AssertAt(death, soul.transform);
		var seen = new List<Vector3>();
		// The soul gets at most 360 frames (6 s) to go. Camera positions are kept to match against
		// the recording.
		for (int i = 0; i < 360 && soul != null; i++)
		{
			Run(Frame);
			seen.Add(camera.transform.position);
		}
		Assert.True(soul == null);
		Assert.Contains(replay[replay.Count - 1], seen);
		Assert.Contains(replay[1], seen);
		Assert.Same(next.transform, camera._Target);
		Assert.False(camera._isLookTarget);
		Assert.True(next._RoleAni.IsPlaying("warshop_normal"));
		Assert.False(next._IsControll);
		Run(1.05f);
		Assert.True(next._IsControll);
	}

	[Fact]
	public void RespawnTakesTheNearestCheckpointPastSixElseTheLast()
	{
		foreach (bool anyPastSix in new[] { true, false })
		{
			RoleController role = StartMain();
			GameLayoutInstance game = GameLayoutInstance.GetInstance();
			Vector3 death = FallToDeath(role);
			// The recorded checkpoints are replaced so the choice is fixed. Offsets along z of 3,
			// 20, 8 and 12 give 8, the nearest past 6. With none past 6 (2 and 1), the last one,
			// (1, 0, 0), is taken.
			game._LastEffectivePos.Clear();
			game._LastEffectivePos.AddRange(anyPastSix
				? new[] { death + new Vector3(0, 0, 3), death + new Vector3(0, 0, 20), death + new Vector3(0, 0, 8), death + new Vector3(0, 0, 12) }
				: new[] { death + new Vector3(0, 0, 2), death + new Vector3(1, 0, 0) });
			// This is 156 frames, longer than the removal and respawn delays in the death test
			// (2.55 s).
			Run(2.6f);
			AssertAt(death + (anyPastSix ? new Vector3(0, 0, 8) : new Vector3(1, 0, 0)), Role(2).transform);
		}
	}

	[Fact]
	public void TwoGroundTriggersMakeOneDeath()
	{
		RoleController role = StartMain();
		BoxCollider ground = new GameObject("Ground2").AddComponent<BoxCollider>();
		ground.tag = "Ground";
		ground.isTrigger = true;
		// The box spans y from -30 to -10, so a role falling that far touches this trigger as well
		// as Ground.
		ground.size = new Vector3(200, 20, 200);
		ground.transform.position = new Vector3(0, -20, 7);
		FallToDeath(role);
		Run(3);
		Assert.NotNull(Role(2));
		Assert.Null(Role(3));
	}

	[Fact]
	public void SacrificeLeavesASoulCubeWithItsEffectAndSpawnsANewPlayer()
	{
		RoleController role = StartMain();
		Vector3 at = role.transform.position;
		CameraController camera = CameraController.GetInstance();
		Engine.SetInput("Mouse0", 1);
		Run(Frame);
		Engine.SetInput("Mouse0", 0);
		Assert.True(role._RoleAni.IsPlaying("sacrifice"));
		Run(1.2f);
		// The camera has left its orbit position round the spot where the role stood, checked with
		// the same formula as the orbit test.
		Assert.NotEqual(Quaternion.Euler(camera._Y, camera._X, 0) * new Vector3(0, camera._Height, -camera._Distance) + at, camera.transform.position);
		Run(0.9f);
		Assert.True(role == null);
		GameObject cube = GameObject.Find("PersionCube");
		Assert.Equal(at + Vector3.up * 1.1f, cube.transform.position);
		Assert.Same(cube.transform, GameObject.Find("Effect").transform.parent);
		Run(1.5f);
		AssertAt(at, Role(2).transform);
	}

	[Fact]
	public void CollectingAPropPlaysBothSoundsAndShowsTheEffectForASecond()
	{
		RoleController role = StartMain();
		Engine.SetInput("Vertical", 1);
		Run(0.5f);
		Engine.SetInput("Vertical", 0);
		Assert.Null(GameObject.Find("Prop"));
		Assert.Contains("eatCube", Engine.Playing(role.gameObject));
		Assert.Contains("eatCubeEffect", Engine.Playing(role.gameObject));
		Assert.Equal(new Vector3(0, 0.5f, 7), GameObject.Find("CollectSouls").transform.position);
		Run(1);
		Assert.Null(GameObject.Find("CollectSouls"));
	}

	[Fact]
	public void TheBrokenBridgeFallsOnceWalkedInto()
	{
		StartMain();
		GameObject bridge = GameObject.Find("BrokenBridge");
		Engine.SetInput("Vertical", 1);
		Run(1.1f);
		// Once the bridge has a Rigidbody it falls under gravity and drops below y = 0 within 0.5
		// s.
		Assert.NotNull(bridge.GetComponent<Rigidbody>());
		Run(0.5f);
		Assert.True(bridge.transform.position.y < 0);
	}

	[Fact]
	public void TheAltarTriggerRaisesTheAltarSwitchesMusicAndShakes()
	{
		RoleController role = StartMain();
		Transform altar = GameLayoutInstance.GetInstance()._AltarObj;
		Engine.SetInput("Vertical", 1);
		Run(1.5f);
		Engine.SetInput("Vertical", 0);
		Assert.Null(GameObject.Find("AltarTrigger"));
		Assert.True(role._RoleAni.IsPlaying("warshop_normal"));
		Assert.Equal(new[] { "background2" }, Engine.Playing(GameObject.Find("GameLayoutInstance")));
		Assert.NotNull(CameraController.GetInstance().GetComponent<SwitchCamera>());
		Run(3);
		// After 3 s the altar is still moving, and after 6 s it rests at the origin.
		Assert.InRange(altar.position.y, -30, -5);
		Run(3);
		Assert.Equal(Vector3.zero, altar.position);
	}

	[Fact]
	public void DoorTrigger1MovesDoor1AndAnotherDoorTriggerMovesDoor2Once()
	{
		StartMain();
		GameLayoutInstance game = GameLayoutInstance.GetInstance();
		Engine.SetInput("Horizontal", 1);
		Run(0.5f);
		Engine.SetInput("Horizontal", 0);
		Run(4);
		Assert.Null(GameObject.Find("doorTrigger1"));
		Assert.Equal(new Vector3(0, -20, 0), game._door1.position);
		Assert.Equal(new Vector3(6, 0, -2), game._door2.position);
		Engine.SetInput("Vertical", -1);
		Run(0.4f);
		Engine.SetInput("Vertical", 0);
		Run(4);
		Assert.Null(GameObject.Find("doorTrigger2"));
		Assert.Equal(new Vector3(0, -20, 0), game._door2.position);
	}

	[Fact]
	public void IntroShowsEachShotForItsTimeThenLoadsStartMain()
	{
		Scenes.Load("Intro");
		Run(0.1f);
		Assert.NotNull(GameObject.Find("Shot1"));
		Assert.NotNull(GameObject.Find("Show1"));
		Assert.Null(GameObject.Find("Hide1"));
		Run(1);
		Assert.Null(GameObject.Find("Shot1"));
		Assert.NotNull(GameObject.Find("Shot2"));
		Assert.Null(GameObject.Find("Hide2"));
		Assert.Contains("finish", Log(() => Run(1)));
		Assert.Null(GameObject.Find("Intro"));
		Assert.NotNull(GameObject.Find("GameLayoutInstance"));
	}

	[Fact]
	public void ThePropSpawnerMakesAPropAtItselfEachInterval()
	{
		StartMain();
		Run(10.1f);
		// 10.1 s after the start, two props sit at the spawner, within Vector3's 1e-5 equality.
		Assert.Equal(2, Engine.Objects.Count(go => go.tag == "Prop" && go.transform.position == new Vector3(-6, 0.5f, 18)));
	}

	[Fact]
	public void CreateNewRoleMakesAPlayerRoleThatTakesNoInput()
	{
		RoleController player = StartMain();
		GameLayoutInstance.GetInstance().CreateNewRole(new Vector3(3, 0, 8));
		Engine.SetInput("Horizontal", 1);
		Run(0.3f);
		// The input moves only the player: the new role stays put while the player passes x = 2.
		Assert.Equal(new Vector3(3, 0, 8), Role(2).transform.position);
		Assert.True(player.transform.position.x > 2);
	}

	[Fact]
	public void AFollowerTurnsToItsTargetAndClosesToItsKeepDistance()
	{
		RoleController player = StartMain();
		RoleController follower = Follower(new Vector3(-6, 3, 10), player);
		RoleController alone = Follower(new Vector3(-6, 0, 14), null);
		Run(0.1f);
		// Placed at y = 3, the follower has dropped only slightly after 0.1 s.
		Assert.InRange(follower.transform.position.y, 2.8f, 2.95f);
		Run(2);
		Assert.InRange(Vector3.Distance(follower.transform.position, player.transform.position), follower._AIKeepDis - 0.2f, follower._AIKeepDis);
		Vector3 toPlayer = player.transform.position - follower.transform.position;
		Assert.True(Vector3.Dot(follower.transform.forward, toPlayer / Vector3.Distance(toPlayer, Vector3.zero)) > 0.999f);
		Assert.Equal(RoleAniState.STAND, follower.GetRoleAniState());
		Assert.Equal(new Vector3(-6, 0, 14), alone.transform.position);
	}

	static RoleController Follower(Vector3 at, RoleController target)
	{
		var go = (GameObject)GameObject.Instantiate(Resources.Load("Roles/Role"), at, Quaternion.identity);
		RoleController follower = go.GetComponent<RoleController>();
		follower.InitialRole(RoleType.FOLLOWPLAYER, 9);
		follower._FollowTarget = target;
		return follower;
	}
}
