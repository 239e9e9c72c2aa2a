// The host's part: builds each scene's objects with the fields that the game's scripts look up,
// as the engine's scene files would. Art is blank placeholders.
using System.Linq;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Tied to the save data's mission count, so that scene names mission0 to mission49 match the
	/// per-mission progress lists.
	/// </summary>
	public const int Missions = SetupGameComponents.MISSION_COUNT;

	public static void Register()
	{
		Engine.RegisterScene("Registration", Registration);
		// The intro's preloader is created active with loadRightAway set, so it goes on to
		// MainMenu without any input.
		Engine.RegisterScene("mainIntro", () => { Camera(0, 0); Preloader("MainMenu", true); });
		Engine.RegisterScene("MainMenu", MainMenu);
		Engine.RegisterScene("LevelSelect", LevelSelect);
		Engine.RegisterScene("HowToPlay", () => Page("How to play"));
		Engine.RegisterScene("Credits", () => Page("Credits"));
		Engine.RegisterScene("Achievements", Achievements);
		Engine.RegisterScene("Congratulations", Congratulations);
		// Each pass copies n into its own variable; a lambda that captured the shared loop
		// variable would see its final value, Missions, in every scene.
		for (int n = 0; n < Missions; n++)
		{
			int number = n;
			Engine.RegisterScene("mission" + n, () => Mission(number));
		}
	}

	/// <summary>
	/// Every object starts at z 0; the tag is set only when one is given, so the others keep the
	/// default tag.
	/// </summary>
	static GameObject Obj(string name, float x, float y, string tag = null, GameObject parent = null)
	{
		GameObject g = new GameObject(name);
		g.transform.position = new Vector3(x, y, 0);
		if (tag != null) g.tag = tag;
		if (parent != null) g.transform.parent = parent.transform;
		return g;
	}

	static T Add<T>(string name, float x, float y, string tag = null, GameObject parent = null) where T : Component
	{
		return Obj(name, x, y, tag, parent).AddComponent<T>();
	}

	/// <summary>
	/// The camera is tagged MainCamera so that scripts that search by that tag, as the options menu
	/// does in Start, find it; it is moved back to z -20, behind the objects at z 0.
	/// </summary>
	static Camera Camera(float x, float y)
	{
		Camera c = Add<Camera>("Main Camera", x, y, "MainCamera");
		c.transform.position = new Vector3(x, y, -20);
		return c;
	}

	/// <summary>
	/// The preloader's object stays inactive unless it should load at once; the scenes that pass
	/// false hand it to a script field instead.
	/// </summary>
	static TotemPreloader Preloader(string level, bool rightAway)
	{
		TotemPreloader p = Add<TotemPreloader>("preloader", 0, 0);
		p.levelToLoad = level;
		p.loadRightAway = rightAway;
		p.gameObject.active = rightAway;
		return p;
	}

	/// <summary>
	/// A 1x1 blank texture whose name is the only thing that tells placeholders apart.
	/// </summary>
	static Texture2D Blank(string name) { return new Texture2D(1, 1, TextureFormat.ARGB32, false) { name = name }; }

	/// <summary>
	/// Each custom style given is empty except for its name.
	/// </summary>
	static GUISkin Skin(params string[] styles) { return new GUISkin { customStyles = styles.Select(s => new GUIStyle { name = s }).ToArray() }; }

	static PackedSprite Sprite(string name, float x, float y, float width, float height, string tag = null, GameObject parent = null)
	{
		PackedSprite s = Add<PackedSprite>(name, x, y, tag, parent);
		s.width = width;
		s.height = height;
		return s;
	}

	/// <summary>
	/// The registration script uses its own transform as its start position; its preloader, which
	/// leads to mainIntro, starts inactive.
	/// </summary>
	static void Registration()
	{
		Camera(0, 0);
		DRMRegScript reg = Add<DRMRegScript>("registration", 0, 0);
		reg.startPosition = reg.transform;
		reg.skin = Skin();
		reg.preloader = Preloader("mainIntro", false);
	}

	/// <summary>
	/// Six buttons stacked under one container at y = 5, 3, 1, -1, -3, -5; each names its function
	/// and targets the menu's own object, and the manager holds them in the same order.
	/// </summary>
	static void MainMenu()
	{
		Camera(0, 0);
		MainMenuScript menu = Add<MainMenuScript>("menu", 0, 0);
		menu.gameObject.AddComponent<AudioSource>();
		menu.buttons_container = Obj("buttons", 0, 0);
		string[] functions = { "Play", "HowToPlay", "Achievements", "Credits", "Options", "Quit" };
		CoreSprButtonManager manager = Add<CoreSprButtonManager>("buttons_manager", 0, 0);
		manager.buttons = new GameObject[functions.Length];
		for (int i = 0; i < functions.Length; i++)
		{
			CoreSPackedButton button = Sprite(functions[i], 0, 5 - 2 * i, 4, 1, null, menu.buttons_container).gameObject.AddComponent<CoreSPackedButton>();
			button.function_to_exec = functions[i];
			button.send_variable = ButtonOutputInfo.BOOL;
			button.targets = new GameObject[] { menu.gameObject };
			manager.buttons[i] = button.gameObject;
		}
		menu.buttons_manager = manager.gameObject;
		// The options menu, the profile menu and the main menu are linked both ways, so each can
		// hand control back to the others.
		menu.preloader = Preloader("mainIntro", false).gameObject;

		OptionsMenuScript options = Add<OptionsMenuScript>("options", 0, 0);
		options.bt_profiles = Obj("bt_profiles", 0, 1, null, options.gameObject).transform;
		options.bt_back = Obj("bt_back", 0, -1, null, options.gameObject).transform;
		options.skin = Skin();
		options.mainMenu = menu;
		menu.options = options.gameObject;

		CreateUserMenu users = Add<CreateUserMenu>("profiles", 0, 0);
		GameObject u = users.gameObject;
		users.lb_title = Obj("lb_title", 0, 8, null, u).transform;
		users.lb_typeusername = Obj("lb_typeusername", 0, 4, null, u).transform;
		users.lb_namefield = Obj("lb_namefield", 0, 3, null, u).transform;
		users.lb_error = Obj("lb_error", 0, 1, null, u).transform;
		users.bt_yes = Obj("bt_yes", -3, -2, null, u).transform;
		users.bt_no = Obj("bt_no", 3, -2, null, u).transform;
		users.bt_yes_middle = Obj("bt_yes_middle", 0, -2, null, u).transform;
		users.profilebox_title = Obj("profilebox_title", 0, 6, null, u).transform;
		users.profilebox_begin = Obj("profilebox_begin", -4, 5, null, u).transform;
		users.profilebox_end = Obj("profilebox_end", 4, 1, null, u).transform;
		users.profilebox_new = Obj("profilebox_new", -5, -4, null, u).transform;
		users.profilebox_edit = Obj("profilebox_edit", 0, -4, null, u).transform;
		users.profilebox_delete = Obj("profilebox_delete", 5, -4, null, u).transform;
		users.bt_close = Obj("bt_close", 7, 8, null, u).transform;
		users.skin = Skin("error", "selected");
		users.mainMenu = menu;
		users.optionsMenu = options;
		options.createUserMenu = users;
		menu.createUserMenu = users;
		// Options and profiles start inactive, children included, so only the main menu is live
		// when the scene opens.
		options.gameObject.SetActiveRecursively(false);
		u.SetActiveRecursively(false);
	}

	static void LevelSelect()
	{
		Camera camera = Camera(0, 0);
		LevelSelectScript select = Add<LevelSelectScript>("levelselect", 0, 0);
		select.gameObject.AddComponent<AudioSource>();
		select.startPosition = select.transform;
		select.skin = Skin("label_fakebt", "box_level", "label_level", "blankButton");
		// Solved and locked textures are built for each mission in index order, named mission0,
		// mission0_locked and so on.
		select.tex_mission_solved = Enumerable.Range(0, Missions).Select(i => Blank("mission" + i)).ToArray();
		select.tex_mission_locked = Enumerable.Range(0, Missions).Select(i => Blank("mission" + i + "_locked")).ToArray();
		select.preloader = Preloader("mainIntro", false);

		LevelSelectBackground background = Add<LevelSelectBackground>("background", 0, 0);
		background.bgCamera = camera;
		// Three spawn points at y 14, spread across x = -8, 0 and 8.
		background.positions = new Transform[] { Obj("spawn0", -8, 14).transform, Obj("spawn1", 0, 14).transform, Obj("spawn2", 8, 14).transform };
		// The falling block is built once in the scene and turned into a prefab; mass 0.1 and a
		// box collider make it a physics body.
		Rigidbody block = Sprite("bgblock", 0, 0, 1, 1).gameObject.AddComponent<Rigidbody>();
		block.mass = 0.1f;
		block.gameObject.AddComponent<BoxCollider>();
		background.prefabs = new GameObject[] { Engine.Prefab(block.gameObject) };

		// A 40-wide trigger below the spawn points at y -4; entering objects are filtered by layer
		// 8, and its message, DestroyBlockTrigger, is aimed at the background object in the list.
		FlowDynamicTrigger remover = Trigger("bg_destroy", 0, -4, 40, 2, "DestroyBlockTrigger");
		remover.intypeSelector = ObjectType.LAYER;
		remover.in_intlist = new int[] { 8 };
		remover.typeSelector = ObjectType.LIST;
		remover.objlist = new Object[] { background.gameObject };
	}

	/// <summary>
	/// A box trigger of the given size that fires functionName on entry; runOnce is false, so it
	/// fires on every entry and not just the first.
	/// </summary>
	static FlowDynamicTrigger Trigger(string name, float x, float y, float width, float height, string functionName)
	{
		GameObject g = Obj(name, x, y);
		g.AddComponent<BoxCollider>().size = new Vector3(width, height, 1);
		FlowDynamicTrigger trigger = g.AddComponent<FlowDynamicTrigger>();
		trigger.triggerBehavior = TriggerBehavior.ENTER;
		trigger.runOnce = false;
		trigger.functionName = functionName;
		return trigger;
	}

	/// <summary>
	/// Shared by the How to play and Credits scenes; the title goes into a GUIText so that the
	/// screen listing shows which page is open.
	/// </summary>
	static void Page(string title)
	{
		Camera camera = Camera(0, 0);
		HowToPlayScript page = Add<HowToPlayScript>("page", 0, 0);
		page.gameObject.AddComponent<AudioSource>();
		page.gameObject.AddComponent<GUIText>().text = title;
		page.backBtTransform = Obj("bt_back", 0, -10).transform;
		page.skin = Skin();
		page.camera = camera;
		page.preloader = Preloader("mainIntro", false);
	}

	static void Achievements()
	{
		Camera camera = Camera(0, 0);
		AchievementsScript page = Add<AchievementsScript>("achievements", 0, 0);
		page.gameObject.AddComponent<AudioSource>();
		page.backBtTransform = Obj("bt_back", 0, -10).transform;
		page.skin = Skin();
		page.camera = camera;
		page.preloader = Preloader("mainIntro", false);
		// One 2x2 sprite for each achievement, in a row two units apart from x = -9.
		page.ac_sprites = Enumerable.Range(0, SetupGameComponents.ACHIEVEMENT_COUNT).Select(i => Sprite("achievement" + i, -9 + 2 * i, 2, 2, 2)).ToArray();
	}

	static void Congratulations()
	{
		Camera camera = Camera(0, 0);
		CongratulationsScript page = Add<CongratulationsScript>("congratulations", 0, 0);
		page.gameObject.AddComponent<AudioSource>();
		page.backBtTransform = Obj("bt_exit", 0, -10).transform;
		page.skin = Skin();
		page.camera = camera;
		page.preloader = Preloader("mainIntro", false);
		// The message object is the only entry in objstoshow; its text is set on the GUIText after
		// it is created.
		page.objstoshow = new GameObject[] { Add<GUIText>("message", 0, 4).gameObject };
		page.objstoshow[0].GetComponent<GUIText>().text = "Congratulations! Every mission is done.";
	}

	static GUIText Text(string name, string text)
	{
		GUIText t = Add<GUIText>(name, 0, 0);
		t.text = text;
		return t;
	}

	/// <summary>
	/// An explosion template with SelfDestruct and InflateSprite (inflate off), made into a prefab
	/// for the game to copy.
	/// </summary>
	static GameObject Effect(string name)
	{
		PackedSprite effect = Sprite(name, 0, 0, 1, 1);
		effect.gameObject.AddComponent<SelfDestruct>();
		effect.gameObject.AddComponent<InflateSprite>().inflate = false;
		return Engine.Prefab(effect.gameObject);
	}

	/// <summary>
	/// A tagged physics block with DestroyOnBounds; the collider can be left off, as for the idol,
	/// whose collider sits on a child.
	/// </summary>
	static GameObject Block(string name, string tag, float x, float y, float width, float height, bool collider = true)
	{
		PackedSprite block = Sprite(name, x, y, width, height, tag);
		if (collider) block.gameObject.AddComponent<BoxCollider>().size = new Vector3(width, height, 1);
		block.gameObject.AddComponent<Rigidbody>();
		block.gameObject.AddComponent<DestroyOnBounds>();
		return block.gameObject;
	}

	/// <summary>
	/// level_number is 1-based, while scene names are 0-based: mission0 plays level 1 and leads to
	/// mission1, and mission49 leads to Congratulations.
	/// </summary>
	static void Mission(int n)
	{
		TotemDeluxeGame game = Add<TotemDeluxeGame>("_game", 0, 0, "GameController");
		game.level_number = n + 1;
		game.level_type = TotemLevelType.MISSION;
		game.nextLevel = n + 1 < Missions ? "mission" + (n + 1) : "Congratulations";
		game.hud_currentLevel = Text("hud_level", "");
		game.hud_currentTime = Text("hud_time", "");
		game.hud_blocksToDestroy = Text("hud_blocks", "");
		game.hud_paused = Text("hud_paused", "PAUSED").gameObject;
		game.music = Enumerable.Range(0, 4).Select(i => new AudioClip { name = "song" + i }).ToArray();
		game.explode_normal = Add<AudioSource>("snd_explode", 0, 0);
		game.explode_red = Add<AudioSource>("snd_explode_red", 0, 0);
		game.gsound_over = Add<AudioSource>("snd_over", 0, 0);
		game.gsound_won = Add<AudioSource>("snd_won", 0, 0);
		game.cursor_textures = new Texture2D[] { Blank("cursor"), Blank("cursor_wait") };
		game.explosionc_red = Effect("explosion_red");
		game.explosionc_white = Effect("explosion_white");
		// The checking text, the game-over sprite and the won sprite all start hidden.
		game.checking_game = Text("checking", "checking...").gameObject;
		game.checking_game.active = false;
		game.gameOver_sprite = Sprite("gameover", 0, 9.5f, 8, 2);
		game.gameOver_sprite.hidden = true;
		game.gameWon_sprite = Sprite("won", 0, 9.5f, 8, 2);
		game.gameWon_sprite.hidden = true;

		// The camera sits at y 9.5, the same height as the game-over and won sprites and the
		// achievement popup.
		Camera(0, 9.5f);
		BgMaterialReplacer bg = Add<BgMaterialReplacer>("___bg", 0, 17);
		bg.gameObject.AddComponent<MeshRenderer>();
		// Six background materials, six animation children and six ground physics materials are
		// built in matching counts.
		bg.bgmaterials = Enumerable.Range(0, 6).Select(i => new Material("") { mainTexture = Blank("bg" + i) }).ToArray();
		AnimationController animations = Add<AnimationController>("bg_animation", 0, 17);
		animations.children = Enumerable.Range(0, 6).Select(i => Obj("bg_animation" + i, 0, 17, null, animations.gameObject)).ToArray();
		animations.makeParent = bg.gameObject;

		GameObject ground = Sprite("ground", 0, -0.5f, 30, 1).gameObject;
		ground.AddComponent<BoxCollider>().size = new Vector3(30, 1, 1);
		ground.AddComponent<GroundReplacer>().bgmaterials = Enumerable.Range(0, 6).Select(i => new PhysicMaterial { name = "ground" + i }).ToArray();

		// blocksToDestroy is 2 because exactly two blocks carry the destroyBlock or explosiveBlock
		// tags; the persistent block is not counted.
		Block("persistent", "persistentBlock", 0, 1, 6, 1);
		Block("destroy", "destroyBlock", -1.5f, 2, 2, 1);
		Block("explosive", "explosiveBlock", 1.5f, 2, 2, 1);
		game.blocksToDestroy = 2;
		GameObject idol = Block("idol", "idol", 0, 3.25f, 1, 1.5f, false);
		idol.AddComponent<TotIdol>();
		// The idol's collider is a child tagged idolCollider, which is the tag the ground trigger
		// filters on, while the idol itself keeps the idol tag.
		Obj("idol_collider", 0, 3.25f, "idolCollider", idol).AddComponent<BoxCollider>().size = new Vector3(1, 1.5f, 1);

		// The ground trigger shares the ground's position and width but is 1.2 high against the
		// ground's 1, so the idol collider reaches it on landing; IdolTouchGround goes to the
		// GameController-tagged _game object.
		FlowDynamicTrigger groundTrigger = Trigger("ground_trigger", 0, -0.5f, 30, 1.2f, "IdolTouchGround");
		groundTrigger.intypeSelector = ObjectType.TAG;
		groundTrigger.in_stringlist = new string[] { "idolCollider" };
		groundTrigger.typeSelector = ObjectType.TAG;
		groundTrigger.stringlist = new string[] { "GameController" };
		// A wide trigger at y -12 catches destroy and explosive blocks that fall off and reports
		// them to the game controller.
		FlowDynamicTrigger bounds = Trigger("bounds", 0, -12, 80, 2, "DestroyBlockTrigger");
		bounds.intypeSelector = ObjectType.TAG;
		bounds.in_stringlist = new string[] { "destroyBlock", "explosiveBlock" };
		bounds.typeSelector = ObjectType.TAG;
		bounds.stringlist = new string[] { "GameController" };

		Add<GameMusicSingleton>("music", 0, 0, "mainMusic").gameObject.AddComponent<AudioSource>();
		AchievementsSingleton achievements = Add<AchievementsSingleton>("achievements", 0, 9.5f);
		achievements.gameObject.AddComponent<Animation>();
		// The achievement popup sprite is a child of the achievements object and starts inactive.
		achievements.animationChildren = Sprite("achievement_popup", 0, 9.5f, 6, 2, null, achievements.gameObject).gameObject;
		achievements.animationChildren.active = false;
	}
}
