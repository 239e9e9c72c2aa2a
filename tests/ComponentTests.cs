/*
 * Builds small scenes in code and checks game components one at a time: flow triggers and delays,
 * blocks that act on bodies, the level dressing, visual effects and the snapshot timer. Each test
 * registers its build under the scene name "test" and loads it. It then moves objects with MoveTo,
 * which runs two frames after each move, and reads the results from component fields, the captured
 * log, GL.drawn or what GameObject.Find can still reach. Scenes that need a game controller get
 * one from Game, added disabled with its level fields set by hand.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Components that a level's scene holds, each on the few objects it looks up.
public class ComponentTests : GameTest
{
	/// <summary>
	/// Registering again under the same name lets each test, and each Dress call, build its own
	/// scene while reusing one scene name.
	/// </summary>
	static void Build(Action build)
	{
		Engine.RegisterScene("test", build);
		Engine.LoadScene("test");
	}

	static GameObject Obj(string name, float x, float y, GameObject parent = null)
	{
		GameObject g = new GameObject(name);
		g.transform.position = new Vector3(x, y, 0);
		if (parent != null) g.transform.parent = parent.transform;
		return g;
	}

	static Rigidbody Body(string name, float x, float y, string tag = "Untagged")
	{
		GameObject g = Obj(name, x, y);
		g.tag = tag;
		g.AddComponent<BoxCollider>();
		return g.AddComponent<Rigidbody>();
	}

	/// <summary>
	/// The controller is tagged GameController and disabled; the tests set its level type, number
	/// and background choice directly instead of loading a mission.
	/// </summary>
	static TotemDeluxeGame Game(TotemLevelType type, int level, int bg)
	{
		GameObject g = Obj("_game", 0, 0);
		g.tag = "GameController";
		TotemDeluxeGame game = g.AddComponent<TotemDeluxeGame>();
		game.enabled = false;
		game.level_type = type;
		game.level_number = level;
		game.bg_select = bg;
		return game;
	}

	static void MoveTo(string name, float x, float y)
	{
		GameObject.Find(name).transform.position = new Vector3(x, y, 0);
		Run(2);
	}

	[Fact]
	public void TriggerStartsADelayThatRunsTheFlowComponents()
	{
		Build(() =>
		{
			// Every flow target sits at (5, 5), away from both the trigger at the origin and the
			// catcher at x = 30.
			GameObject sound = Obj("sound", 5, 5), rotator = Obj("rotator", 5, 5), emitter = Obj("emitter", 5, 5), anim = Obj("anim", 5, 5), delay = Obj("delay", 5, 5);
			sound.AddComponent<FlowSound>();
			Obj("sound_icon", 5, 5, sound);
			rotator.AddComponent<FlowRotator>();
			emitter.AddComponent<ParticleEmitter>();
			emitter.AddComponent<FlowEllipsoidParticleEmitter>();
			anim.AddComponent<Animation>();
			anim.AddComponent<PlayDefaultAnimation>().stayhidden = true;
			Obj("anim_part", 5, 5, anim);
			FlowDelay d = delay.AddComponent<FlowDelay>();
			d.delaySeconds = 0.5f;
			d.typeSelector = ObjectType.LIST;
			d.objlist = new UnityEngine.Object[] { sound, rotator, emitter, anim };
			Obj("delay_label", 5, 5, delay).AddComponent<TextMesh>();
			GameObject t = Obj("trigger", 0, 0);
			// A 2-unit box spans -1..1 on each axis, so a 1-unit body placed at the origin
			// overlaps it, while one at x = 10 or 20 does not.
			t.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
			FlowTrigger trigger = t.AddComponent<FlowTrigger>();
			trigger.intypeSelector = ObjectType.TAG;
			trigger.in_stringlist = new string[] { "Player" };
			trigger.typeSelector = ObjectType.LIST;
			trigger.objlist = new UnityEngine.Object[] { delay };
			Body("ball", 10, 0, "Player");
			Body("rock", 20, 0);
			// No object is put on layer 31, so this component selects nothing and must still run
			// without throwing.
			FlowComponent none = Obj("none", 5, 5).AddComponent<FlowComponent>();
			none.typeSelector = ObjectType.LAYER;
			none.intlist = new int[] { 31 };
			GameObject c = Obj("catcher", 30, 0);
			c.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
			FlowDynamicTrigger catcher = c.AddComponent<FlowDynamicTrigger>();
			catcher.functionName = "DestroyBlockTrigger";
			catcher.intypeSelector = ObjectType.LIST;
			catcher.in_objlist = new UnityEngine.Object[] { GameObject.Find("ball") };
			catcher.typeSelector = ObjectType.LIST;
			// The list holds a null entry next to the controller; the final check for "Exception"
			// in the log covers how the null is handled.
			catcher.objlist = new UnityEngine.Object[] { null, Game(TotemLevelType.MISSION, 1, 0).gameObject };
		});
		Run(1);
		// With stayhidden set, the test expects the animated object to be out of reach of Find
		// until the delay fires it.
		Assert.Null(GameObject.Find("anim"));
		// The rock is Untagged and the trigger filters on the Player tag, so the rock must not
		// start the delay.
		MoveTo("rock", 0, 0);
		Assert.DoesNotContain("DELAY COMPONENT ACTIVATED!", log.ToString());
		MoveTo("ball", 0, 0);
		Assert.Contains("DELAY COMPONENT ACTIVATED!", log.ToString());
		AudioSource audio = Find<AudioSource>("sound");
		Assert.False(audio.isPlaying);
		// The test expects 25 frames to be enough to cover the half-second delay.
		Run(25);
		Assert.True(audio.isPlaying);
		Assert.True(Find<ParticleEmitter>("emitter").emit);
		Assert.True(Find<Animation>("anim").isPlaying);
		Assert.NotNull(GameObject.Find("anim_part"));
		Assert.NotEqual(Quaternion.identity.w, GameObject.Find("rotator").transform.rotation.w);
		MoveTo("ball", 10, 0);
		MoveTo("ball", 0, 0);
		// Leaving and re-entering the trigger must not log the activation a second time.
		Assert.Single(log.ToString().Split('\n'), l => l == "Warning: DELAY COMPONENT ACTIVATED!");
		audio.Stop();
		// After being stopped by hand, a second Input must not start the sound again.
		Find<FlowSound>("sound").Input();
		Assert.False(audio.isPlaying);

		// The catcher lists only the ball, so the rock survives and the ball is destroyed.
		MoveTo("rock", 30, 0);
		Assert.NotNull(GameObject.Find("rock"));
		MoveTo("ball", 30, 0);
		Assert.Null(GameObject.Find("ball"));
		Assert.DoesNotContain("Exception", log.ToString());
	}

	[Fact]
	public void SpecialBlocksPullHoldAndPushBodies()
	{
		TotemDeluxeGame game = null;
		Build(() =>
		{
			game = Game(TotemLevelType.MISSION, 1, 0);
			Obj("gravity", 0, 0).AddComponent<BoxCollider>().gameObject.AddComponent<GravityBlock>();
			Body("rock", 3, 0);
			// The tag SPRITEMANAGER0 is the only thing that ties this manager to the velcro
			// block's feedback sprite.
			Obj("sprites", 0, 0).AddComponent<SpriteManager>().tag = "SPRITEMANAGER0";
			Obj("velcro", 20, 0).AddComponent<BoxCollider>().gameObject.AddComponent<VelcroBlock>().feedbackPrefab = Engine.Prefab(Obj("feedback", 0, 0)).AddComponent<PackedSprite>().gameObject;
			Body("crate", 20, 5, "destroyBlock");
			Body("drifter", -16, 45).gameObject.AddComponent<DestroyOnBounds>();
		});
		Rigidbody rock = Find<Rigidbody>("rock"), drifter = Find<Rigidbody>("drifter");
		// The controller's private field "paused" is set through reflection; renaming that field
		// makes GetField return null and this line throw.
		typeof(TotemDeluxeGame).GetField("paused", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(game, true);
		Run(5);
		// While paused, five frames leave the rock with no velocity from the gravity block.
		Assert.Equal(Vector3.zero, rock.velocity);
		typeof(TotemDeluxeGame).GetField("paused", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(game, false);
		Run(1);
		// The rock sits at x = 3 and the block at the origin, so a pull toward the block shows as
		// a negative x velocity.
		Assert.True(rock.velocity.x < 0f);
		// The test expects the drifter, which carries DestroyOnBounds, to gain velocity down and
		// to the left in that frame.
		Assert.True(drifter.velocity.y < 0f && drifter.velocity.x < 0f);

		GameObject velcro = GameObject.Find("velcro");
		// At y = 0.9 the crate's box spans 0.4..1.4 and overlaps the velcro box (-0.5..0.5); at y
		// = 5 they are apart. Touching, leaving and touching again must still leave one joint, one
		// child and one sprite in the manager.
		MoveTo("crate", 20, 0.9f);
		MoveTo("crate", 20, 5);
		MoveTo("crate", 20, 0.9f);
		Assert.Single(velcro.GetComponents<FixedJoint>());
		Assert.Equal(1, velcro.transform.childCount);
		Assert.Single(Find<SpriteManager>("sprites").sprites);
		Rigidbody crate = Find<Rigidbody>("crate");
		crate.velocity = new Vector3(5, 0, 0);
		Run(1);
		// The velcro object has no Rigidbody, so the joint stub sets the crate's velocity to zero
		// before the bodies move, and the crate does not slide.
		Assert.Equal(Vector3.zero, crate.velocity);
		UnityEngine.Object.Destroy(crate.gameObject);
		Run(20);
		// Twenty frames after the crate is destroyed, the block's child and joint must both be
		// gone.
		Assert.Equal(0, velcro.transform.childCount);
		Assert.Empty(velcro.GetComponents<FixedJoint>());
	}

	static void Dress(TotemLevelType type, int level, int bg)
	{
		// The engine is reset before each build, so Dress can be called several times within one
		// test.
		Engine.Reset();
		Build(() =>
		{
			Game(type, level, bg);
			GameObject back = Obj("___bg", 0, 0);
			back.AddComponent<MeshRenderer>();
			// Six background materials whose textures are named bg0..bg5, so the index that was
			// picked can be read back from the texture's name.
			back.AddComponent<BgMaterialReplacer>().bgmaterials = Enumerable.Range(0, 6).Select(i => new Material("") { mainTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false) { name = "bg" + i } }).ToArray();
			GameObject ground = Obj("ground", 0, 0);
			ground.AddComponent<BoxCollider>();
			ground.AddComponent<PackedSprite>();
			ground.AddComponent<GroundReplacer>().bgmaterials = Enumerable.Range(0, 6).Select(i => new PhysicMaterial { name = "ground" + i }).ToArray();
			AnimationController animations = Obj("animations", 0, 0).AddComponent<AnimationController>();
			animations.children = Enumerable.Range(0, 6).Select(i => Obj("animation" + i, 0, 0, animations.gameObject)).ToArray();
			animations.makeParent = back;
		});
		Run(2);
	}

	static void AssertDressed(int index)
	{
		Assert.Equal("bg" + index, Find<MeshRenderer>("___bg").material.mainTexture.name);
		Assert.Equal("ground" + index, Find<BoxCollider>("ground").material.name);
		// The stub's PlayAnim(int) stores the index as a string, so the ground animation is
		// compared with index.ToString().
		Assert.Equal(index.ToString(), Find<PackedSprite>("ground").anim);
		// Of the six animation children, only the one matching the index may still be found; the
		// others must be hidden or removed.
		Assert.Equal(new[] { "animation" + index }, Enumerable.Range(0, 6).Where(i => GameObject.Find("animation" + i) != null).Select(i => "animation" + i));
		Assert.Same(GameObject.Find("___bg").transform, GameObject.Find("animations").transform.parent);
	}

	[Fact]
	public void DressingFollowsTheMissionNumberOrTheChosenBackground()
	{
		// The expected index is 2 for mission 12 and 5 for mission 45. For an EXTRA level,
		// bg_select 1 gives 1 even though the level number is 45.
		Dress(TotemLevelType.MISSION, 12, 0);
		AssertDressed(2);
		Dress(TotemLevelType.MISSION, 45, 0);
		AssertDressed(5);
		Dress(TotemLevelType.EXTRA, 45, 1);
		AssertDressed(1);
	}

	[Fact]
	public void EffectsMoveRotateFaceAndGrow()
	{
		Vector3[] vertices = { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0) };
		// debugMode is a static flag, so the finally block clears it even when an assertion fails
		// and it cannot leak into later tests.
		EditorSettings.debugMode = true;
		try
		{
			Build(() =>
			{
				Obj("Main Camera", 0, 0).AddComponent<Camera>().tag = "MainCamera";
				GameObject.Find("Main Camera").transform.position = new Vector3(0, 0, -20);
				GameObject mesh = Obj("mesh", 0, 0), skinned = Obj("skinned", 0, 0), spin = Obj("spin", 0, 0);
				mesh.AddComponent<MeshFilter>().mesh.vertices = vertices;
				mesh.AddComponent<ControlledMeshNoise>().targets = new GameObject[] { mesh };
				skinned.AddComponent<SkinnedMeshRenderer>().sharedMesh.vertices = vertices;
				skinned.AddComponent<ControlledSkinnedMeshNoise>().targets = new GameObject[] { skinned };
				spin.AddComponent<ControlledRotationNoise>().targets = new GameObject[] { spin };
				Obj("self", 0, 0).AddComponent<CESelfRotateAround>().rotateTo = "forward";
				Obj("plane", 3, 3).AddComponent<PlaneFaceCamera>();
				Obj("text", -3, 3).AddComponent<DelayTextFaceCamera>();
				PackedSprite sprite = Obj("inflate", 0, 0).AddComponent<PackedSprite>();
				sprite.gameObject.AddComponent<InflateSprite>();
				Obj("gizmo", 7, 8).AddComponent<DrawGizmo>();
				FlowComponent flow = Obj("flow", 0, 0).AddComponent<FlowComponent>();
				flow.typeSelector = ObjectType.LIST;
				flow.objlist = new UnityEngine.Object[] { Obj("rotator", 4, 0).AddComponent<FlowRotator>().gameObject };
				GameObject rig = Obj("rts", 0, 0);
				rig.AddComponent<CRTSCameraController>();
				Obj("rts_camera", 0, 0, rig).AddComponent<Camera>();
				GameObject floor = Obj("floor", 0, 0);
				floor.transform.position = new Vector3(0, 0, 10);
				floor.layer = 8;
				// The floor is a wide, thin box on layer 8 at z = 10, in front of the camera rig
				// at z = 0.
				floor.AddComponent<BoxCollider>().size = new Vector3(50, 50, 1);
			});
			Run(10);
			Assert.NotEqual(vertices[1], Find<MeshFilter>("mesh").mesh.vertices[1]);
			Assert.NotEqual(vertices[1], Find<SkinnedMeshRenderer>("skinned").sharedMesh.vertices[1]);
			foreach (string name in new[] { "spin", "self", "plane", "text" })
				Assert.NotEqual(1f, Math.Abs(GameObject.Find(name).transform.rotation.w));
			// The plane sits at (3, 3, 0) and the camera at (0, 0, -20), so the direction to the
			// camera is (-3, -3, -20) normalized; an up vector with a dot product above 0.99 faces
			// the camera.
			Vector3 up = GameObject.Find("plane").transform.up, toCamera = new Vector3(-3, -3, -20).normalized;
			Assert.True(up.x * toCamera.x + up.y * toCamera.y + up.z * toCamera.z > 0.99f);
			// The stub sprite starts at width 1, so a width above 1.1 after ten frames shows the
			// sprite has grown.
			Assert.True(Find<PackedSprite>("inflate").width > 1.1f);
			Assert.Contains(new Vector3(7, 8, 0), GL.drawn);
			// In debug mode the flow component is expected to draw at its target's position (4, 0,
			// 0).
			Assert.Contains(new Vector3(4, 0, 0), GL.drawn);

			CRTSCameraController rts = Find<CRTSCameraController>("rts");
			rts.axis_x = "CamX";
			rts.axis_y = "CamY";
			rts.axis_rotate = "CamRotate";
			// The axis names are set just above, so pressing CamX together with CamZoom is
			// expected to move the rig below and to the left of the origin.
			Input.Key("CamX");
			Input.Key("CamZoom");
			Run(1);
			Assert.True(rts.transform.position.x < 0f && rts.transform.position.y < 0f);
			Input.Key("CamRotate");
			Run(1);
			Assert.NotEqual(1f, rts.transform.rotation.w);
		}
		finally { EditorSettings.debugMode = false; }
	}

	[Fact]
	public void SnapshotIsReadyThreeFramesAfterItsWait()
	{
		Build(() =>
		{
			Obj("Main Camera", 0, 0).AddComponent<Camera>().tag = "MainCamera";
			Obj("effects", 0, 0).AddComponent<TotemEffectsSingleton>()._renderTexture = new RenderTexture(UnityEngine.Screen.width, UnityEngine.Screen.height, 24);
		});
		TotemEffectsSingleton effects = Find<TotemEffectsSingleton>("effects");
		Run(99);
		// GetLevelSnapshot must be absent after 99 frames and present on the 100th.
		Assert.Null(Camera.mainCamera.GetComponent<GetLevelSnapshot>());
		Run(1);
		Assert.NotNull(Camera.mainCamera.GetComponent<GetLevelSnapshot>());
		Run(2);
		// Two frames after the snapshot is attached it is not ready yet; the third frame makes it
		// ready.
		Assert.False(effects.ReadyToExit());
		Run(1);
		Assert.True(effects.ReadyToExit());
		Assert.Equal(UnityEngine.Screen.width, effects.renderedTexture.width);

		// With no render texture set, as OnGUI allows.
		Engine.Reset();
		Build(() =>
		{
			Obj("Main Camera", 0, 0).AddComponent<Camera>().tag = "MainCamera";
			Obj("effects", 0, 0).AddComponent<TotemEffectsSingleton>();
		});
		// The same 100 + 3 frames must also work with no render texture set, and must log no
		// error.
		Run(103);
		Assert.True(Find<TotemEffectsSingleton>("effects").ReadyToExit());
		Assert.DoesNotContain("Error", log.ToString());
	}
}
