/*
 * Builds the whole game in code for the engine. Setup stores the score server and prefs file,
 * fills the layer, axis and button tables, and builds every prefab once while
 * Engine.buildingPrefabs is set, so they stay templates. Then it registers the Titles and Game
 * scene builders. The prefabs live in static fields that later steps read, so BuildPrefabs runs in
 * a fixed order: burst and dust before the weapons and robots that use them, weapons before the
 * powerups that hand them out, the tutorial before Globals, and the level and survival screens
 * before TitleScreen links them. Each scene builder then places cameras, managers, the player and
 * the arena, and points their fields at these templates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The project settings, the prefabs and the two scenes, built in code with blank art, silent clips
/// and animation states of a plain length (engine scenes and assets are not part of the scripts).
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Setup replaces this only when a score server is given; Common copies it into each scene's
	/// WBScoring when the scene is built.
	/// </summary>
	public static string scoreServer = "http://127.0.0.1:8077";

	static GameObject globalsPrefab, titlePrefab, levelScreenPrefab, survivalScreenPrefab, helpScreenPrefab, hudPrefab;
	public static GameObject walkingRobot, flyingRobot;
	static GameObject dust, daffyModel, marvinModel, burst, fadeOut, fadeIn, crosshair, targetCrosshair;
	public static GameObject[] weapons;
	public static GameObject scatterUpgrade, shrinkUpgrade;
	public static GameObject healthPowerup, bombPowerup, atomicPowerup, scatterPowerup, scatterUpgradePowerup, shrinkPowerup, shrinkUpgradePowerup;
	static Tutorial tutorial;
	/// <summary>
	/// Set by the first Setup, so later calls still switch the score server and prefs file but
	/// never rebuild prefabs or register scenes twice.
	/// </summary>
	static bool ready;

	/// <summary>Settings, prefabs and scenes; prefs is the PlayerPrefs file (null: memory only).</summary>
	public static void Setup(string prefs, string scores)
	{
		// A null server keeps the current value, so with neither the variable nor the argument the
		// default stays.
		if (scores != null) scoreServer = scores;
		// Setting prefsPath loads that file into PlayerPrefs; it runs before the ready check, so
		// every Setup call switches the file.
		Engine.prefsPath = prefs;
		if (ready) return;
		ready = true;
		// These numbers match the layers set on the player (8) and on robots (9).
		Engine.layers["Player"] = 8;
		Engine.layers["Enemy"] = 9;
		// Each axis lists its negative key first and then its positive key, so left/down give the
		// negative direction.
		Engine.axes["Horizontal"] = new[] { "left", "right" };
		Engine.axes["Vertical"] = new[] { "down", "up" };
		Engine.buttons["Jump"] = "space";
		Engine.buttons["RollModifier"] = "left shift";
		Engine.buttons["Walk"] = "left ctrl";
		// Every GameObject made between these two lines is a prefab. It gets no messages and only
		// serves Instantiate.
		Engine.buildingPrefabs = true;
		BuildPrefabs();
		Engine.buildingPrefabs = false;
		// Scene numbers follow registration order, so Titles is level 0 and Game is level 1.
		Engine.Scene("Titles", Titles);
		Engine.Scene("Game", Game);
	}

	// Helpers ----------------------------------------------------------------------------------

	static GameObject Obj(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		return go;
	}

	static T Add<T>(GameObject go) where T : Component { return (T)go.AddComponent(typeof(T)); }
	/// <summary>
	/// All textures are 64 by 64 and all plain clips last one second; only music and the atomic
	/// fade get other lengths.
	/// </summary>
	static Texture Tex(string name) { return Engine.Texture(name, 64, 64); }
	static AudioClip Clip(string name) { return Engine.Clip(name, 1); }
	static AudioCrumb Crumb(string name) { AudioCrumb c = new AudioCrumb(); c.clip = Clip(name); return c; }

	static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
	{
		BoxCollider b = Add<BoxCollider>(go);
		b.size = size;
		b.isTrigger = trigger;
		return b;
	}

	static Animation States(GameObject go, float length, params string[] names)
	{
		// An existing Animation is reused, so WalkingRobot can call States twice and get both sets
		// of states on one component.
		Animation a = go.animation ?? Add<Animation>(go);
		foreach (string n in names) Engine.AddState(a, n, length);
		return a;
	}

	static ParticleEmitter Emitter(GameObject go, bool emit)
	{
		// The emit flag comes from the caller: only the rocket's Smoke is built emitting; bursts,
		// dust and lightning start off.
		ParticleEmitter e = Add<ParticleEmitter>(go);
		e.emit = emit;
		Add<ParticleRenderer>(go);
		return e;
	}

	// Prefabs ----------------------------------------------------------------------------------

	static void BuildPrefabs()
	{
		burst = Obj("Burst");
		Emitter(burst, false);
		// Burst is the shared effect for hits, part explosions, robot eyes, wins and shrink deaths
		// below.
		Add<ColorizeParticleBurst>(burst).colors = new[] { Color.red, Color.yellow, Color.green };
		Add<DestroyAfterDelay>(burst).delay = 2;
		dust = Obj("Dust");
		Emitter(dust, false);
		Add<ParticleAnimator>(dust);
		Add<DisentegrationParticles>(dust);

		fadeOut = Transition("Fade Out", false);
		fadeIn = Transition("Fade In", true);

		daffyModel = CharacterModel("daffy");
		marvinModel = CharacterModel("marvin");

		BuildWeapons();
		walkingRobot = WalkingRobot();
		flyingRobot = FlyingRobot();
		BuildPowerups();
		tutorial = Tutorial();

		crosshair = Obj("Crosshair");
		crosshair.tag = "Crosshair";
		Add<GUITexture>(crosshair);
		targetCrosshair = Obj("Target Crosshair");
		targetCrosshair.tag = "Crosshair";
		// Both crosshairs carry the Crosshair tag; Game passes their GUITextures to TargetManager.
		Add<GUITexture>(targetCrosshair);

		globalsPrefab = Globals();

		helpScreenPrefab = Obj("Help Screen");
		HelpScreenManager help = Add<HelpScreenManager>(helpScreenPrefab);
		help.UIClick = Crumb("click");
		// The wide and narrow rects get the same value, so the layout does not change with screen
		// width; the same holds for the level, platform and tutorial rects.
		help.windowRectWide = help.windowRectNarrow = new Rect(100, 50, 824, 458);

		hudPrefab = Obj("In-Game GUI Manager");
		Hud(hudPrefab);

		titlePrefab = Obj("TitleScreenManager");
		levelScreenPrefab = Obj("LevelScreenManager");
		survivalScreenPrefab = Obj("SurvivalScreenManager");
		LevelScreenManager level = Add<LevelScreenManager>(levelScreenPrefab);
		SurvivalScreenManager survival = Add<SurvivalScreenManager>(survivalScreenPrefab);
		Platform(level);
		level.tutorialToggleWide = level.tutorialToggleNarrow = new Rect(20, 500, 300, 40);
		Platform(survival);
		// TitleScreen looks up the level and survival screen prefabs, which must already exist,
		// while those two point back at the title prefab; this builds the link both ways.
		level.titleScreenManagerPrefab = survival.titleScreenManagerPrefab = TitleScreen(titlePrefab);
	}

	static void Platform(PlatformScreenManager s)
	{
		s.animationSlideTime = 0.5f;
		s.UIClick = Crumb("click");
		s.panelIn = Crumb("panel in");
		s.panelOut = Crumb("panel out");
		s.platform = Tex("platform");
		s.platformGroupRectWide = s.platformGroupRectNarrow = new Rect(300, 200, 400, 300);
		// This is the group rect moved 400 down (y 200 to 600), where the group sits when it
		// slides.
		s.platformGroupSlide = new Rect(300, 600, 400, 300);
	}

	static TitleScreenManager TitleScreen(GameObject go)
	{
		TitleScreenManager t = Add<TitleScreenManager>(go);
		Platform(t);
		// GetComponent by the base type finds the LevelScreenManager and SurvivalScreenManager
		// added above, because Platform accepts both as PlatformScreenManager.
		t.levelScreenManagerPrefab = (PlatformScreenManager)levelScreenPrefab.GetComponent(typeof(PlatformScreenManager));
		t.survivalScreenManagerPrefab = (PlatformScreenManager)survivalScreenPrefab.GetComponent(typeof(PlatformScreenManager));
		t.lockOn = Tex("lock on");
		t.lockOff = Tex("lock off");
		t.trophyOn = Tex("trophy on");
		t.trophyOff = Tex("trophy off");
		t.buttonSize = new Vector2(200, 50);
		return t;
	}

	static GameObject Transition(string name, bool fadeIn)
	{
		GameObject go = Obj(name);
		// FaceGrindOutTransition can be assigned to a FaceGrinderTransition variable, so both
		// kinds take the same fields below.
		FaceGrinderTransition t = fadeIn ? Add<FaceGrinderTransition>(go) : Add<FaceGrindOutTransition>(go);
		t.fadeIn = fadeIn;
		t.winEmblem = Tex("win emblem");
		t.blackness = Tex("blackness");
		return go;
	}

	static readonly string[] playerStates = {
		"idle1h", "run1h", "back1h", "knock", "idle2h", "run2h", "back2h", "pivotLeft", "pivotRight", "pivotLeft2h", "pivotRight2h",
		"lookUp", "lookDown", "lookRight", "lookLeft", "dodgeRight", "dodgeRight2h", "dodgeLeft", "dodgeLeft2h", "dodgeFront",
		"dodgeFront2h", "dodgeBack", "dodgeBack2h", "blink", "shoot1h", "shoot2h", "victory1h", "victory2h" };

	static GameObject CharacterModel(string name)
	{
		GameObject model = Obj(name);
		// Each state is named after the model plus its base name, for example "daffy_idle1h", and
		// lasts half a second.
		States(model, 0.5f, Array.ConvertAll(playerStates, s => name + "_" + s));
		GameObject lumbar = Obj("lumbar", model.transform);
		Obj("1 Handed Container", lumbar.transform).transform.localPosition = new Vector3(0.3f, 1, 0.3f);
		Obj("2 Handed Container", lumbar.transform).transform.localPosition = new Vector3(0, 1, 0.4f);
		return model;
	}

	static GameObject Bullet(string name, bool rocket)
	{
		GameObject b = Obj(name);
		b.tag = "Bullet";
		// Layer 2 is the "Ignore Raycast" layer in Engine.layers.
		b.layer = 2;
		Rigidbody body = Add<Rigidbody>(b);
		body.useGravity = false;
		Box(b, new Vector3(0.2f, 0.2f, 0.2f), true);
		BulletHandler h;
		// A rocket bullet gets a RocketHandler, which is also a BulletHandler. Its Smoke emits
		// from the start, while Boom is built not emitting.
		if (rocket)
		{
			RocketHandler r = Add<RocketHandler>(b);
			r.boom = Obj("Boom", b.transform);
			Emitter(r.boom, false);
			r.fire = Obj("Fire", b.transform);
			r.smoke = Emitter(Obj("Smoke", b.transform), true);
			h = r;
		}
		else h = Add<BulletHandler>(b);
		// This sets the bullet handler's damage; BulletGun sets the weapon's own damage field to
		// 50 separately.
		h.damage = 25;
		h.hitEffect = burst;
		h.lifeTimeInSeconds = 2;
		return b;
	}

	static T Weapon<T>(string name, string tag) where T : WeaponHandler
	{
		GameObject w = Obj(name);
		w.tag = tag;
		T h = Add<T>(w);
		// The clip name comes from the weapon name, for example "Scatter Gun shot".
		h.sound = Clip(name + " shot");
		Obj("Muzzle", w.transform).transform.localPosition = new Vector3(0, 0, 0.5f);
		return h;
	}

	static GameObject BulletGun<T>(string name, string tag, bool rocket, bool twoHanded) where T : BulletWeaponHandler
	{
		T h = Weapon<T>(name, tag);
		h.bullet = Bullet(name + " Bullet", rocket);
		h.damage = 50;
		// One-handed is the opposite of twoHanded; of the bullet guns, only the Stun Gun and Nano
		// Gun are one-handed.
		h.oneHandedAnimations = !twoHanded;
		return h.gameObject;
	}

	static GameObject ShrinkRay<T>(string name, int bolts) where T : ShrinkRayHandler
	{
		T h = Weapon<T>(name, "ShrinkRay");
		h.damage = 5;
		// Any ray with more than one bolt counts as the upgrade: the Shrink Ray has 1 bolt and the
		// Shrink Ray Upgrade has 3.
		h.upgradedWeapon = bolts > 1;
		h.gameObject.AddComponent(typeof(AudioSource));
		for (int i = 0; i < bolts; i++)
		{
			GameObject bolt = Obj("Lightning " + i, h.transform);
			Emitter(bolt, false);
			LightningEmitter l = Add<LightningEmitter>(bolt);
			l.startLight = Add<Light>(Obj("Start Light", bolt.transform));
			l.endLight = Add<Light>(Obj("End Light", bolt.transform));
		}
		return h.gameObject;
	}

	static void BuildWeapons()
	{
		GameObject scatter = BulletGun<ScatterWeaponHandler>("Scatter Gun", "ScatterGun", false, true);
		// The upgrade is built with Weapon, not BulletGun, so its damage is not set to 50; it
		// fires normal bullets plus rocket auxBullets.
		ScatterWeaponUpgradeHandler up = Weapon<ScatterWeaponUpgradeHandler>("Scatter Gun Upgrade", "ScatterGun");
		up.bullet = Bullet("Scatter Gun Upgrade Bullet", false);
		up.auxBullets = Bullet("Scatter Gun Upgrade Rocket", true);
		up.oneHandedAnimations = false;
		up.upgradedWeapon = true;
		scatterUpgrade = up.gameObject;
		GameObject shrink = ShrinkRay<ShrinkRayHandler>("Shrink Ray", 1);
		shrinkUpgrade = ShrinkRay<ShrinkRayUpgradeHandler>("Shrink Ray Upgrade", 3);

		PunchGunHandler punch = Weapon<PunchGunHandler>("Punch Gun", "PunchGun");
		punch.oneHandedAnimations = false;
		punch.hitEnemy = Clip("punch enemy");
		punch.hitWall = Clip("punch wall");
		punch.hitObject = Clip("punch object");
		punch.hitEffect = burst;
		// The glove hangs under Arm and then Piston, and carries a 0.5 trigger box and a
		// GloveHandler.
		GameObject piston = Obj("Piston", Obj("Arm", punch.transform).transform);
		GameObject glove = Obj("Glove", piston.transform);
		Box(glove, new Vector3(0.5f, 0.5f, 0.5f), true);
		Add<GloveHandler>(glove);

		// The key order FireWeapon's comment gives.
		weapons = new[] {
			BulletGun<BulletWeaponHandler>("Stun Gun", "StunGun", false, false),
			BulletGun<BulletWeaponHandler>("Machine Gun", "MachineGun", false, true),
			BulletGun<BulletWeaponHandler>("Grenade Launcher", "GrenadeLauncher", true, true),
			BulletGun<BulletWeaponHandler>("Rocket Launcher", "RocketLauncher", true, true),
			shrink, scatter,
			BulletGun<BulletWeaponHandler>("Nano Gun", "NanoGun", false, false),
			punch.gameObject };
	}

	static void Robot(GameObject r, int points)
	{
		r.tag = "Enemy";
		r.layer = 9;
		Add<AudioSource>(r);
		DamageableRobot d = Add<DamageableRobot>(r);
		d.points = points;
		d.partExplosion = burst;
		Add<VelocityTracker>(r);
		Add<Shrinkable>(r);
	}

	// A blank mesh: the corners of a unit box, each on the one bone.
	static Mesh BoxMesh()
	{
		Mesh m = new Mesh();
		m.vertices = new Vector3[8];
		// Bits 0, 1 and 2 of i give x, y and z. For example, i = 6 (binary 110) gives (0,1,1), and
		// subtracting the half vector gives (-0.5, 0.5, 0.5).
		for (int i = 0; i < 8; i++) m.vertices[i] = new Vector3(i & 1, (i >> 1) & 1, (i >> 2) & 1) - new Vector3(0.5f, 0.5f, 0.5f);
		// Each normal equals its corner's position, so every normal points outward from the box
		// centre.
		m.normals = (Vector3[])m.vertices.Clone();
		m.boneWeights = new BoneWeight[8];
		// weight0 of 1 on bone 0 ties every corner fully to the single bone, the one identity bind
		// pose below.
		for (int i = 0; i < 8; i++) m.boneWeights[i].weight0 = 1;
		m.bindposes = new[] { Matrix4x4.identity };
		return m;
	}

	static GameObject WalkingRobot()
	{
		GameObject r = Obj("Walking Robot");
		Robot(r, 100);
		Add<CharacterController>(r);
		States(r, 0.5f, "robot_run", "robot_pivotRight", "robot_pivotLeft", "robot_idle", "robot_back");
		// The attack states last one second, while movement states last half a second.
		States(r, 1, "robot_attack1", "robot_attack2", "robot_attack3", "robot_attack4", "robot_attack5");
		Add<RobotAnimations>(r).thisAnimation = r.animation;
		RobotAIScript ai = Add<RobotAIScript>(r);
		// The state indexer needs robot_attack1 to exist, so the States calls above must come
		// first.
		ai.attackAnimation = r.animation["robot_attack1"].clip;
		ai.hitPlayer = Clip("robot hit");
		// Robot already added the DamageableRobot, so it is fetched here rather than added again.
		DamageableRobot d = (DamageableRobot)r.GetComponent(typeof(DamageableRobot));
		d.ragdollable = true;
		// The walker's rigidbody sits on a Body child; the flying robot uses its own root body
		// instead.
		d.thisBody = Add<Rigidbody>(Obj("Body", r.transform));
		SkinnedMeshRenderer skin = Add<SkinnedMeshRenderer>(r);
		skin.sharedMesh = BoxMesh();
		skin.bones = new[] { r.transform };
		RobotDisentegration dis = Add<RobotDisentegration>(r);
		// The dust prefab's emitter is assigned itself; it is not copied here.
		dis.particlePrefab = (ParticleEmitter)dust.GetComponent(typeof(ParticleEmitter));
		dis.leftEye = Obj("Left Eye", r.transform).transform;
		dis.rightEye = Obj("Right Eye", r.transform).transform;
		dis.eyePrefab = burst;
		return r;
	}

	static GameObject FlyingRobot()
	{
		GameObject r = Obj("Flying Robot");
		Robot(r, 150);
		Rigidbody body = Add<Rigidbody>(r);
		body.useGravity = false;
		// A drag of 4 makes the floating body slow down by itself, since gravity is off.
		Engine.Drag(body, 4);
		((DamageableRobot)r.GetComponent(typeof(DamageableRobot))).thisBody = body;
		Box(r, new Vector3(1, 1, 1), false);
		FlyingRobotAI ai = Add<FlyingRobotAI>(r);
		GameObject mesh = Obj("Mesh", r.transform);
		ai.meshTransform = mesh.transform;
		Add<MeshFilter>(mesh).mesh = BoxMesh();
		Add<MeshDisentegration>(mesh).particlePrefab = (ParticleEmitter)dust.GetComponent(typeof(ParticleEmitter));
		ai.laserL = Add<LineRenderer>(Obj("Laser L", r.transform));
		ai.laserR = Add<LineRenderer>(Obj("Laser R", r.transform));
		ai.laserL.enabled = ai.laserR.enabled = false;
		ai.laserSparks = Obj("Laser Sparks", r.transform);
		ai.hoverRings = Obj("Hover Rings", r.transform);
		ai.jet = Obj("Jet", r.transform);
		return r;
	}

	static T Powerup<T>(string name) where T : RootPowerup
	{
		GameObject p = Obj(name);
		// Each powerup is tagged with its own name, for example "HealthPowerup", and its clip is
		// that name plus " pickup".
		p.tag = name;
		Box(p, new Vector3(1, 1, 1), true);
		T t = Add<T>(p);
		t.sound = Clip(name + " pickup");
		return t;
	}

	static GameObject WeaponPowerup(string name, GameObject weapon, GameObject replacement)
	{
		WeaponPowerup w = Powerup<WeaponPowerup>(name);
		w.weapon = weapon;
		w.replacementPowerup = replacement;
		return w.gameObject;
	}

	static void BuildPowerups()
	{
		healthPowerup = Powerup<HealthPowerup>("HealthPowerup").gameObject;
		bombPowerup = Powerup<BombPowerup>("BombPowerup").gameObject;
		atomicPowerup = Powerup<AtomicPowerup>("AtomicPowerup").gameObject;
		// Upgrade powerups come first so the basic powerups can name them as replacement; the
		// upgrades have no replacement.
		scatterUpgradePowerup = WeaponPowerup("ScatterUpgradePowerup", scatterUpgrade, null);
		// weapons[5] is the scatter gun and weapons[4] the shrink ray, by their places in the
		// array BuildWeapons fills.
		scatterPowerup = WeaponPowerup("ScatterPowerup", weapons[5], scatterUpgradePowerup);
		shrinkUpgradePowerup = WeaponPowerup("ShrinkUpgradePowerup", shrinkUpgrade, null);
		shrinkPowerup = WeaponPowerup("ShrinkPowerup", weapons[4], shrinkUpgradePowerup);
	}

	static Tutorial Tutorial()
	{
		Tutorial t = Add<Tutorial>(Obj("Tutorial"));
		t.daffy = Tex("daffy tip");
		t.marvin = Tex("marvin tip");
		t.pages = new Tutorial.Page[2];
		string[] texts = { "Movement", "Fire Weapon" };
		for (int i = 0; i < 2; i++)
		{
			t.pages[i] = new Tutorial.Page();
			t.pages[i].text = texts[i];
			t.pages[i].delay = 2;
			t.pages[i].preDelay = 0.5f;
		}
		// global:: is needed because, in an expression, the name Tutorial finds this method rather
		// than the class.
		t.pages[1].waitType = global::Tutorial.WaitType.KeypressAfterDelay;
		t.pages[1].key = "space";
		return t;
	}

	static EnemySpawnDefinition Enemies(GameObject prefab, int total)
	{
		EnemySpawnDefinition e = new EnemySpawnDefinition();
		e.enemyPrefab = prefab;
		e.totalEnemySpawns = total;
		// Every spawn list allows at most 3 enemies alive at once, with the first spawn after 1
		// second and a 0.5 spawn chance.
		e.maxEnemyCount = 3;
		e.secondsForFirstSpawn = 1;
		e.spawnChance = 0.5f;
		return e;
	}

	static PowerupSpawnDefinition Powerups(GameObject prefab, float first)
	{
		PowerupSpawnDefinition p = new PowerupSpawnDefinition();
		p.s_powerupPrefab = prefab;
		p.secondsForFirstSpawn = first;
		p.maxPickupsInGameAtOnce = 1;
		return p;
	}

	static void LevelData(Level l, int index)
	{
		// Worked example for index 4: the bonus time is 100 seconds and green is 1 - 0.32 = 0.68.
		// There are 6 walkers, and 4 / 2 = 2 flyers, because index 2 and up adds flyers. Index 10
		// gives 160 seconds, green 0.2, 12 walkers and 5 flyers.
		l.timeForBonus = 60 + 10 * index;
		l.minimumSpawningRadius = 3;
		l.color = new Color(1, 1 - index * 0.08f, 0.5f, 1);
		List<EnemySpawnDefinition> enemies = new List<EnemySpawnDefinition> { Enemies(walkingRobot, 2 + index) };
		if (index >= 2) enemies.Add(Enemies(flyingRobot, index / 2));
		l.enemies = enemies.ToArray();
		// Powerups first appear at 5 (scatter), 10 (health), 15 (shrink), 20 (atomic) and 25
		// (bomb) seconds, each at most one at a time.
		l.powerups = new[] { Powerups(healthPowerup, 10), Powerups(scatterPowerup, 5), Powerups(shrinkPowerup, 15), Powerups(atomicPowerup, 20), Powerups(bombPowerup, 25) };
	}

	static GameObject Globals()
	{
		GameObject go = Obj("Globals");
		Globals g = Add<Globals>(go);
		// As with Tutorial, global:: gets past the method named Globals to reach the class's enum.
		g.defaultCharacter = global::Globals.CharacterModel.Daffy;
		g.winLevel = Clip("win level");
		g.gameOver = Clip("game over");
		g.shrinkDeath = Clip("shrink death");
		g.otherDeath = Clip("other death");
		g.blackness = Tex("blackness");
		g.whiteness = Tex("whiteness");
		g.winEffectPrefab = burst;
		g.fadeOutTransitionPrefab = fadeOut;
		g.shrinkDeathEffect = burst;
		g.levelList = new Level[11];
		for (int i = 0; i < g.levelList.Length; i++)
		{
			// Levels are children of Globals named "Level 1" to "Level 11", built from indexes 0
			// to 10.
			g.levelList[i] = Add<Level>(Obj("Level " + (i + 1), go.transform));
			LevelData(g.levelList[i], i);
		}
		g.levelList[0].tutorial = tutorial;
		g.survivalWaveList = new Wave[3];
		for (int i = 0; i < g.survivalWaveList.Length; i++)
		{
			Wave w = Add<Wave>(Obj("Wave " + (i + 1), go.transform));
			// Passing a Wave to LevelData works because Wave is a Level. Waves use indexes 0, 3
			// and 6, so only the later two add flyers.
			LevelData(w, i * 3);
			w.waveLengthSeconds = 30;
			g.survivalWaveList[i] = w;
		}
		g.mediumStartLevelID = 1;
		g.hardStartLevelID = 2;
		return go;
	}

	static void Hud(GameObject go)
	{
		InGameGUIManager h = Add<InGameGUIManager>(go);
		h.daffyPict = Tex("daffy");
		h.daffyAlert1Pict = Tex("daffy alert 1");
		h.daffyAlert2Pict = Tex("daffy alert 2");
		h.marvinPict = Tex("marvin");
		h.marvinAlert1Pict = Tex("marvin alert 1");
		h.marvinAlert2Pict = Tex("marvin alert 2");
		h.healthBar = Tex("health bar");
		h.healthBarFrame = Tex("health bar frame");
		h.progressBar = Tex("progress bar");
		h.progressBarFrame = Tex("progress bar frame");
		h.scoreFrame = Tex("score frame");
		h.playerHitScreenBorder = Tex("hit border");
	}

	// Scenes -----------------------------------------------------------------------------------

	static void Common(bool onTitle)
	{
		GameObject camera = Obj("Main Camera");
		camera.tag = "MainCamera";
		Add<Camera>(camera);
		// Pitched 45 degrees down from (0,15,-15), the camera's forward is (0,-0.71,0.71), which
		// reaches the origin after about 21 units.
		camera.transform.position = new Vector3(0, 15, -15);
		camera.transform.rotation = Quaternion.Euler(45, 0, 0);

		GameObject help = Obj("HelpManager");
		HelpManager h = Add<HelpManager>(help);
		h.onTitle = onTitle;
		h.helpButtonRect = new Rect(960, 10, 50, 50);
		h.soundButtonSpacing = 10;
		h.helpManagerPrefab = helpScreenPrefab;
		h.inGameGUIManagerPrefab = hudPrefab;
		h.UIClick = Crumb("click");

		WBScoring scoring = Add<WBScoring>(Obj("WBScoring"));
		// The value is read each time a scene is built, so a later Setup changes the server for
		// scenes loaded after it.
		scoring.site = scoreServer;
	}

	static void Music(GameObject go)
	{
		Add<AudioSource>(go);
		Add<AudioSource>(go);
		MusicManager m = Add<MusicManager>(go);
		// Both music clips are two minutes long, unlike the one-second clips elsewhere.
		m.normalMusic = Engine.Clip("music", 120);
		m.thatOtherMusic = Engine.Clip("other music", 120);
	}

	static void Titles()
	{
		Common(true);
		Add<EnsureGlobals>(Obj("EnsureGlobals")).globalsPrefab = globalsPrefab;
		// A second TitleScreenManager, built on a scene object with the same fields as the prefab
		// one.
		TitleScreen(Obj("TitleScreenManager"));
		LogoManager logo = Add<LogoManager>(Obj("LogoManager"));
		logo.logo = Tex("logo");
		ModelHolder holder = Add<ModelHolder>(Obj("ModelHolder"));
		// Instantiate runs outside the prefab build, so the holder gets live copies, not the
		// templates.
		holder.daffyModel = (GameObject)UnityEngine.Object.Instantiate(daffyModel);
		holder.marvinModel = (GameObject)UnityEngine.Object.Instantiate(marvinModel);
		Music(Obj("MusicManager"));
	}

	static void Game()
	{
		Common(false);
		Add<GlobalsSignaler>(Obj("GlobalsSignaler")).globalsPrefab = globalsPrefab;
		GameObject m = Obj("+Managers");
		Add<Managers>(m);
		// PauseManager hears OnStart before GameManager, whose OnStart unpauses to the kept time scale.
		Add<PauseManager>(m);
		GameManager gm = Add<GameManager>(m);
		gm.atomicModeFade = Engine.Clip("atomic fade", 2);
		Add<SpawnManager>(m);
		PowerupManager pm = Add<PowerupManager>(m);
		// This is a plain scene object, not a prefab.
		pm.spawnPoint = Obj("Powerup Spawn");
		// Clear of the floor, which blocks a spawn that touches it.
		pm.spawnPoint.transform.position = new Vector3(0, 1, 0);
		LevelCompleteScreen lcs = Add<LevelCompleteScreen>(m);
		lcs.fadeInPrefab = fadeIn;
		lcs.UIClick = Crumb("click");
		lcs.trophy = Tex("trophy");
		lcs.platform = Tex("platform");
		lcs.platformLight = Tex("platform light");
		lcs.summaryScreen = Tex("summary");
		lcs.tipScreen = Tex("tip screen");
		lcs.unlockTip = Tex("unlock tip");
		lcs.daffyTip = Tex("daffy tip");
		lcs.marvinTip = Tex("marvin tip");
		lcs.daffy = Tex("daffy captured");
		lcs.marvin = Tex("marvin captured");
		lcs.arm1 = Tex("arm");
		lcs.buttonSize = new Vector2(200, 50);
		lcs.loseColor = new Color(1, 0, 0, 0.75f);
		Messager messager = Add<Messager>(m);
		messager.oneLineBoxRect = new Rect(312, 40, 400, 40);
		messager.twoLineBoxRect = new Rect(312, 40, 400, 70);
		Music(m);
		TargetManager tm = Add<TargetManager>(m);
		tm.crosshairNormal = (GUITexture)crosshair.GetComponent(typeof(GUITexture));
		tm.crosshairTarget = (GUITexture)targetCrosshair.GetComponent(typeof(GUITexture));
		Hud(Obj("In-Game GUI Manager", m.transform));
		Add<PauseCameraManager>(Obj("PauseCameraManager", m.transform));

		// This finds the camera Common tagged MainCamera, so Common must run before this point.
		GameObject camera = GameObject.FindWithTag("MainCamera");
		CameraShake shake = Add<CameraShake>(camera);
		shake.angularRange = new Vector3(1, 1, 1);
		// Fast enough that the noise changes every frame: a jitter that leaves the camera where it was.
		shake.noiseSpeed = 4000;
		shake.quellRate = 3;
		Add<ColorCorrectionEffect>(camera);
		Add<EdgeBlurEffect>(camera);
		Add<GlowEffect>(camera);
		GameObject extra = Obj("Extra Camera");
		extra.tag = "ExtraCamera";
		Add<Camera>(extra);
		extra.transform.position = new Vector3(0, 5, -8);

		GameObject player = Obj("Player");
		player.tag = "Player";
		player.layer = 8;
		// The player starts at the centre, on the Player layer that Setup named 8.
		player.transform.position = new Vector3(0, 1, 0);
		Add<CharacterController>(player);
		Add<AudioSource>(player);
		ModelablePlayer mp = Add<ModelablePlayer>(player);
		// The player gets the model templates themselves, and FireWeapon below gets the shared
		// weapons array.
		mp.daffyModelPrefab = daffyModel;
		mp.marvinModelPrefab = marvinModel;
		mp.dodgeSound = Clip("dodge");
		Add<NormalCharacterMotor>(player);
		Add<PlatformCharacterController>(player);
		Add<FireWeapon>(player).weaponList = weapons;
		Add<PlayerHit>(player);
		Add<VelocityTracker>(player);

		GameObject floor = Obj("Floor");
		floor.transform.position = new Vector3(0, -0.5f, 0);
		// Centred at -0.5 with height 1, the floor's top is at y 0, and it spans -30 to 30 on x
		// and z.
		Box(floor, new Vector3(60, 1, 60), false);
		for (int i = 0; i < 4; i++)
		{
			Quaternion side = Quaternion.Euler(0, 90 * i, 0);
			GameObject spawn = Obj("Respawn " + i);
			spawn.tag = "Respawn";
			// At the floor's edge inside the wall, facing the centre: a walker's 20-unit march ends
			// short of the centre, apart from the others'.
			spawn.transform.position = side * new Vector3(0, 4, 27);
			// For i = 1, the side turns (0,4,27) into (27,4,0); the extra 180 degrees turns the
			// spawn to face the centre.
			spawn.transform.rotation = side * Quaternion.Euler(0, 180, 0);
			// A wall at this side of the floor's edge, beyond the player's 20-unit radius.
			GameObject wall = Obj("Wall " + i);
			wall.tag = "Wall";
			wall.transform.position = side * new Vector3(0, 2.5f, 30.5f);
			// Centred at 30.5 and 1 thick, each wall runs from 30 to 31, flush with the floor
			// edge. Even sides lie along x and odd sides along z, 62 long and reaching from -0.5
			// to 5.5 high.
			Box(wall, i % 2 == 0 ? new Vector3(62, 6, 1) : new Vector3(1, 6, 62), false);
		}
	}
}
