/*
 * Builds scene 1 in code: it creates CoreGame and every object it and its helpers refer to, and
 * wires them together through their fields. Build, the only public method, runs the sections in
 * order, and later sections read what earlier ones stored. centerOfFieldTransform must exist
 * before the keepers, the players before their team bubbles, the store before the menus, and the
 * menus before the store listener reads them back by index. The private helpers each make one
 * object tree and return the component Build keeps. teamData feeds both the team list and the team
 * carousel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EasyWiFi.Core;
using EasyWiFi.ServerControls;
using EasyWiFi.ServerBackchannels;
using EasyWiFi.ClientControls;
using TouchControlsKit;
using static Scenes;

// Scene 1: the game. Menus, stores, the pitch with ball, keepers, players, hazards, HUDs and phones.
public static class SceneGame {
	/// <summary>
	/// The code in each row names its sprites and objects (flag_BRA, BRA_body, SkinBRA). The row's
	/// position sets both the carousel order and the skin colours built from i.
	/// </summary>
	static readonly string[][] teamData = {
		// name, code, difficulty order
		new[] { "Brazil", "BRA", "3" }, new[] { "Germany", "GER", "2" }, new[] { "Spain", "ESP", "1" }, new[] { "Argentina", "ARG", "0" }
	};

	public static void Build () {
		CoreGame core = Add<CoreGame> ("CoreGame", null);
		core.gameObject.AddComponent<MyCamera> ();
		core.scorerTime = core.gameObject.AddComponent<ScorerTime> ();
		// gameModes needs at least one entry here, or index 0 throws.
		core.currentMenu = CoreGame.Menu.TeamSelection;
		core.currentGameMode = core.gameModes[0];
		// The ball, goals, keepers and areas all sit at z 7.3. The keepers face this point and
		// keep it as centro_campo, so it must be set before Keeper runs.
		core.centerOfFieldTransform = At (Make ("CenterOfField", null), 0, 0, 7.3f).transform;

		// The camera and the fit-to-view helper with its own camera and target
		GameObject cam = At (Make ("MainCamera", null), 0, 12, -8);
		// The MainCamera tag is how Camera.main finds this camera.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera> ();
		cam.AddComponent<AudioListener> ();
		CamKeepHumansInViewFOVnoFOV camKeep = cam.AddComponent<CamKeepHumansInViewFOVnoFOV> ();
		Camera fovCam = At (Make ("FOVCamera", null), 0, 0, -20).AddComponent<Camera> ();
		GameObject fovTarget = At (Make ("FOVTarget", null), 3, 1, 0);
		Mesh cube = new Mesh { name = "cube" };
		// The two opposite corners span a unit cube around the target's own position.
		cube.vertices = new[] { new Vector3 (-0.5f, -0.5f, -0.5f), new Vector3 (0.5f, 0.5f, 0.5f) };
		fovTarget.AddComponent<MeshFilter> ().sharedMesh = cube;
		PositionInFOV fov = Add<PositionInFOV> ("FOVPositioner", null);
		fov.camera_view = fovCam;
		fov.gObject = fovTarget;
		fov.Event_End_MethodName = "";

		// Sceneries: containers, lights, stadium, out triggers
		SceneriesController sc = Add<SceneriesController> ("SceneriesController", null);
		sc.coreGame = core;
		sc.defaultLight = Add<Light> ("DefaultLight", null);
		sc.ballLightForNighttimeSceneries = Add<Light> ("BallLight", null);
		// The ball light starts inactive; sceneries[2] below is the one given a colour for it.
		sc.ballLightForNighttimeSceneries.gameObject.SetActive (false);
		sc.stadiumBg = Make ("StadiumBg", null);
		sc.triggeringOutCollidersContainer = Make ("OutTriggers", null);
		// Arguments: display name, purchase product id (empty for the two unlocked from the
		// start), id name, id number, unlocked at start, container name.
		sc.sceneries = new List<Scenery> {
			Field ("Classic Stadium", "", "classic", "1", true, "SceneryClassic"),
			Field ("Snow Field", "snowfieldscenery", "snowfield", "2", false, "ScenerySnow"),
			Field ("Night Match", "", "nightmatch", "3", true, "SceneryNight"),
			Field ("Moon Base", "moonbasescenery", "moonbase", "4", false, "SceneryMoon")
		};
		// The overrides go by list index, so the order of the four Field calls matters;
		// SceneryMenu later reads isUnlocked from this list for the carousel's locks.
		sc.sceneries[1].isUnlockableWithCoins = true;
		sc.sceneries[2].usesDefaultLight = false;
		sc.sceneries[2].nightTimeBallLightColor = new Color (1, 0.9f, 0.6f);
		sc.sceneries[3].isUnlockableWithCoins = true;
		// The moon scenery's gravity is -1.62 in y, and it turns off the stadium background and
		// the out trigger.
		sc.sceneries[3].physicsGravity = new Vector3 (0, -1.62f, 0);
		sc.sceneries[3].usesStadiumBg = false;
		sc.sceneries[3].triggerOutOnBallOut = false;
		sc.sceneries[3].keepersWearSpaceHelmets = true;
		sc.sceneries[3].ambientLight = new Color (0.1f, 0.1f, 0.2f);

		// The team skins (inactive templates), the teams and their heads
		List<Sprite> heads = new List<Sprite> { Spr ("head0"), Spr ("head1"), Spr ("head2"), Spr ("head3") };
		TeamColorsStore store = Add<TeamColorsStore> ("TeamColorsStore", null);
		store.coreGame = core;
		store.headSprites = heads;
		store.hairColors = new List<Color> { Color.black, new Color (0.9f, 0.8f, 0.3f) };
		store.teams = new List<Team> ();
		store.teamSkins = new List<Spriteskinner> ();
		// The templates sit under this parent, which starts inactive.
		Transform skins = Off (Make ("TeamSkins", null)).transform;
		for (int i = 0; i < teamData.Length; i++) {
			Team t = new Team { displayName = teamData[i][0], fifaCountryCode = teamData[i][1], difficultySortingIndex = int.Parse (teamData[i][2]) };
			t.flagSprite = Spr ("flag_" + t.fifaCountryCode);
			// The colour bytes fall with the index: i 0 gives shirt 0 and shorts 200, and i 3
			// gives shirt 180 and shorts 80. SkinTemplate turns these into its two output colours.
			t.skinner = SkinTemplate ("Skin" + t.fifaCountryCode, skins, t.fifaCountryCode, (byte)(60 * i), (byte)(200 - 40 * i));
			store.teams.Add (t);
			// teams and teamSkins are filled together, so index i in one matches index i in the
			// other.
			store.teamSkins.Add (t.skinner);
		}
		// Brazil's first player has his own head
		store.teams[0].customSkinsForTeam.Add (new PlayerSkin { headSprite = heads[3] });

		// The ball with its shadow, its selection blobs and its five super shot effects
		GameObject ballGO = At (Make ("Ball", null, typeof(PhotonView)), 0, 0.2486359f, 7.3f);
		ballGO.tag = "Ball";
		Ball ball = ballGO.AddComponent<Ball> ();
		ball.coreGame = core;
		ball.camController = camKeep;
		ball.collider = ballGO.AddComponent<SphereCollider> ();
		((SphereCollider)ball.collider).radius = 0.51f;
		ball.rigidbody = ballGO.AddComponent<Rigidbody> ();
		ball.rigidbody.isKinematic = true;
		ballGO.AddComponent<AudioSource> ();
		ball.renderer = ballGO.AddComponent<Renderer> ();
		ball.renderer.sharedMaterial = Mat ("Ball");
		At (Make ("BallShadow", null), 0, 0.1f, 7.3f).tag = "ShadowBall";
		ball.blobPlayerSelectedTeam1 = Make ("BlobTeam1", null).transform;
		ball.blobPlayerSelectedTeam2 = Make ("BlobTeam2", null).transform;
		ball.superShootEffects = new List<GameObject> ();
		ball.ballEffectControllers = new List<BallEffectController> ();
		// Each effect is an inactive child of the ball. superShootEffects and
		// ballEffectControllers are filled in the same order, so their indices match.
		foreach (string fx in new[] { "BallEffectBurning", "BallEffectElectrifying", "BallEffectSparks", "BallEffectStars", "BallEffectIcing" }) {
			BallEffectController e = Add<BallEffectController> (fx, ballGO.transform);
			e.gameObject.SetActive (false);
			ball.superShootEffects.Add (e.gameObject);
			ball.ballEffectControllers.Add (e);
		}
		core.Ball = ball;
		// Both CoreGame and the MyCamera on the same object get the ball.
		core.GetComponent<MyCamera> ().Ball = ball;

		// On-screen touch controls
		Transform touch = Make ("TouchControls", null).transform;
		ball.passOnscreenButton = Add<TCKButton> ("PassButton", touch);
		// Only the pass and shoot buttons get a handler component here; the super shot and sprint
		// buttons are only stored on the ball.
		ball.passOnscreenButton.gameObject.AddComponent<Pass> ().Ball = ball;
		ball.shootOnscreenButton = Add<TCKButton> ("ShootButton", touch);
		ball.shootOnscreenButton.gameObject.AddComponent<Shoot> ().Ball = ball;
		ball.superShootOnscreenButton = Add<TCKButton> ("SuperShootButton", touch);
		ball.sprintOnscreenButton = Add<TCKButton> ("SprintButton", touch);
		Add<Joystick_Script> ("Joystick", touch).tag = "joystick";

		// Goals, keepers and their areas (team 1 defends x +20, team 2 x -20: Ball's goal kicks and misses say so)
		core.GoalieTeam1 = Keeper ("Keeper1", 18.5f, 13, "GoalKeeper", core, ball, heads);
		core.GoalieTeam2 = Keeper ("Keeper2", -18.5f, 14, "GoalKeeper_Opponent", core, ball, heads);
		// Goal 1 at x +21 scores for team 2, and goal 2 at x -21 scores for team 1.
		core.GoalieTeam1.goal = GoalAt ("GoalTeam1", 21, TeamOption.team2, ball);
		core.GoalieTeam2.goal = GoalAt ("GoalTeam2", -21, TeamOption.team1, ball);
		// Each area sits on its keeper's x and points at that keeper.
		At (Make ("AreaTeam1", null), 18.5f, 0, 7.3f).AddComponent<Area> ().goalkeeper = core.GoalieTeam1;
		At (Make ("AreaTeam2", null), -18.5f, 0, 7.3f).AddComponent<Area> ().goalkeeper = core.GoalieTeam2;

		// Footprint prefabs (kept out of sight) and the players, two a team, each team with its commands bubble
		Transform prefabs = At (Make ("Prefabs", null), 0, -100, 0).transform;
		GameObject printR = Make ("FootprintR", prefabs), printL = Make ("FootprintL", prefabs);
		// All four players share these two step clips and both footprint objects.
		AudioClip[] steps = { new AudioClip { name = "step1", length = 0.2f }, new AudioClip { name = "step2", length = 0.2f } };
		// Team 1 starts on the +x side and the visitors mirror it on -x. Index 0 of each array is
		// the one TeamUI shows as the team's player and phone i is tied to.
		core.playersLocal = new[] { GamePlayer ("Player1", 3, 7.3f, 13, "PlayerTeam1", heads, printR, printL, steps),
			GamePlayer ("Player2", 8, 3, 13, "PlayerTeam1", heads, printR, printL, steps) };
		core.playersVisit = new[] { GamePlayer ("Player3", -3, 7.3f, 14, "OponentTeam", heads, printR, printL, steps),
			GamePlayer ("Player4", -8, 11, 14, "OponentTeam", heads, printR, printL, steps) };
		// At the start only Player1 is marked as player controlled.
		core.playersLocal[0].isPlayerControlled = true;
		TeamUI ("TeamCommandsTeam1", core.playersLocal);
		TeamUI ("TeamCommandsTeam2", core.playersVisit);

		// Hazards
		TriggerHandlerBumpyRock rock = At (Make ("Rock", null, typeof(SphereCollider)), 6, 0, 2).AddComponent<TriggerHandlerBumpyRock> ();
		rock.collider = rock.GetComponent<SphereCollider> ();
		rock.collider.isTrigger = true;
		// The rock gets the ball and the Default foul type; the meteor gets no ball and the Burned
		// foul type.
		rock.ball = ball;
		rock.targetFouledType = FouledType.Default;
		TriggerHandlerMeteor meteor = At (Make ("Meteor", null, typeof(SphereCollider)), -6, 0, 12).AddComponent<TriggerHandlerMeteor> ();
		meteor.GetComponent<SphereCollider> ().isTrigger = true;
		meteor.targetFouledType = FouledType.Burned;

		// Looks: a progress bar, a mesh to recolour (red to blue, white to yellow)
		GameObject bar = Make ("ProgressBar", null);
		bar.AddComponent<Renderer> ().sharedMaterial = Mat ("Sprites/ProgressBar");
		// The fill is set on the shared material, so every renderer using that material sees it.
		bar.GetComponent<Renderer> ().sharedMaterial.SetFloat ("_Fill", 1);
		bar.AddComponent<SpriteProgressBarController> ();
		GameObject skinMesh = Make ("SkinMesh", null);
		Mesh voxels = new Mesh { name = "voxels" };
		voxels.vertices = new Vector3[4];
		// Vertex colours red, white, red, green: the first three match the two input colours from
		// Pairs, and green is in no pair.
		voxels.colors32 = new[] { new Color32 (255, 0, 0, 255), new Color32 (255, 255, 255, 255), new Color32 (255, 0, 0, 255), new Color32 (0, 128, 0, 255) };
		skinMesh.AddComponent<MeshFilter> ().sharedMesh = voxels;
		SkinViaMeshColors recolour = skinMesh.AddComponent<SkinViaMeshColors> ();
		recolour.meshFilters = new[] { skinMesh.GetComponent<MeshFilter> () };
		Pairs (recolour);
		// The outputs are set after Pairs, since Pairs first makes every Color32 field grey.
		recolour._Color1out = new Color32 (0, 0, 255, 255);
		recolour._Color2out = new Color32 (255, 255, 0, 255);

		// HUDs, overlay, debug labels, reward effects, flags
		Transform canvas = Make ("Canvas", null, typeof(RectTransform)).transform;
		core.coinHUD = Add<TotalScoreHUD> ("CoinHUD", canvas);
		core.coinHUD.labels = new List<Text> { Label ("CoinLabel", core.coinHUD.transform, "0"), Label ("CoinLabelShop", core.coinHUD.transform, "0") };
		TotalTopScoreHUD top = Add<TotalTopScoreHUD> ("TopScoreHUD", canvas);
		top.labels = new List<Text> { Label ("TopScoreLabel", top.transform) };
		core.overlayMessagePanel = Off (Make ("OverlayMessage", canvas, typeof(RectTransform)));
		core.overlayMessageLabel = Label ("OverlayMessageLabel", core.overlayMessagePanel.transform);
		core.debugLogAndFpsLabels = new[] { Off (Label ("DebugLogLabel", canvas).gameObject), Off (Label ("FpsLabel", canvas).gameObject) };
		core.unlockRewardEffects = Off (Make ("UnlockRewardEffects", canvas));
		InputDeviceInstructionsController hints = Add<InputDeviceInstructionsController> ("InputDeviceInstructions", canvas);
		hints.remoteHoldSidewaysInstructionPanel = Off (Make ("RemoteHoldSidewaysPanel", hints.transform, typeof(RectTransform)));

		// The store (billing), then the menus in CoreGame.Menu order
		GameObject storeGO = Make ("Store", null);
		UnityStoreListener storeListener = storeGO.AddComponent<UnityStoreListener> ();
		storeGO.AddComponent<UnityStoreManager> ();
		storeGO.AddComponent<IABUIManagerWorldyCup> ();
		core.menus = new MenuController[] {
			TeamMenu (core, canvas, storeListener, sc),
			SceneryMenu (core, canvas, storeListener, sc),
			SettingsMenu (core, canvas, storeListener),
			WifiMenu (core, canvas),
			IngameMenu (core, canvas)
		};
		// The casts rely on core.menus keeping this order: index 2 is the settings menu and index
		// 1 is the scenery menu.
		storeListener.menuControllerSettingsMenu = (MenuControllerSettingsMenu)core.menus[2];
		storeListener.exampleShopController = ((MenuControllerScenerySelection)core.menus[1]).exampleShopController;

		// Two phones: each a joypad controller and a backchannel sending its human player index
		core.tCKInputWifiTouchControllers = new List<TCKInputWifiTouchController> ();
		for (int i = 0; i < 2; i++) {
			GameObject phone = Make ("Phone" + (i + 1), null);
			TCKInputWifiTouchController tck = phone.AddComponent<TCKInputWifiTouchController> ();
			// Phone i gets player number i, human index i, list index i, and the first player of
			// team 1 or team 2.
			tck.player = (EasyWiFiConstants.PLAYER_NUMBER)i;
			tck.humanPlayerIndex = i;
			tck.indexInCoreGameList = i;
			tck.myPlayer = i == 0 ? core.playersLocal[0] : core.playersVisit[0];
			tck.coreGame = core;
			tck.joystickHorizontal = EasyWiFiConstants.AXIS.XAxis;
			core.tCKInputWifiTouchControllers.Add (tck);
			StringServerBackchannelSendControllerId back = phone.AddComponent<StringServerBackchannelSendControllerId> ();
			// The backchannel uses the same player number as its controller.
			back.player = tck.player;
			back.coreGame = core;
		}
	}

	/// <summary>
	/// isUnlocked and isUnlockedFromTheStart take the same value. Each scenery gets a low- and a
	/// high-detail container, named container and container + "High".
	/// </summary>
	static Scenery Field (string name, string productId, string idName, string idNum, bool unlocked, string container) {
		return new Scenery { displayName = name, purchaseProductId = productId, productIdName = idName, productIdNum = idNum,
			isUnlocked = unlocked, isUnlockedFromTheStart = unlocked, sceneryContainerGOLowDetail = Off (Make (container, null)),
			sceneryContainerGOHighDetail = Off (Make (container + "High", null)) };
	}

	// The pairs a voxel player is painted with: 1 shirt (red), 2 shorts (white), the rest unused grey
	static void Pairs (SkinViaMeshColors s) {
		// Reflection sets every public Color32 field to grey first, then the two inputs are set.
		// Callers must set the outputs afterwards, or the grey would overwrite them.
		foreach (System.Reflection.FieldInfo f in typeof(SkinViaMeshColors).GetFields ()) {
			if (f.FieldType == typeof(Color32)) f.SetValue (s, new Color32 (128, 128, 128, 255));
		}
		s._Color1in = new Color32 (255, 0, 0, 255);
		s._Color2in = new Color32 (255, 255, 255, 255);
	}

	// A team's skin: body and shorts sprites, and its voxel colours
	static Spriteskinner SkinTemplate (string name, Transform parent, string code, byte shirt, byte shorts) {
		Spriteskinner s = Add<Spriteskinner> (name, parent);
		s.spriteRenderer = s.gameObject.AddComponent<SpriteRenderer> ();
		s.spriteRenderer.sprite = Spr (code + "_body");
		Spriteskinner sub = Add<Spriteskinner> (name + "Shorts", s.transform);
		sub.spriteRenderer = sub.gameObject.AddComponent<SpriteRenderer> ();
		sub.spriteRenderer.sprite = Spr (code + "_shorts");
		// The shorts skinner is marked as a sub-skinner, has no sub-skinners of its own and is the
		// template's only sub-skinner.
		sub.imASubSkinner = true;
		sub.subSkinners = new Spriteskinner[0];
		s.subSkinners = new[] { sub };
		SkinViaMeshColors colors = s.gameObject.AddComponent<SkinViaMeshColors> ();
		// The template's colour mapping has no meshes of its own.
		colors.meshFilters = new MeshFilter[0];
		Pairs (colors);
		colors._Color1out = new Color32 (shirt, 40, 255, 255);
		colors._Color2out = new Color32 (shorts, shorts, 255, 255);
		return s;
	}

	static Goal GoalAt (string name, float x, TeamOption scoringTeam, Ball ball) {
		GameObject go = At (Make (name, null, typeof(SphereCollider)), x, 0.5f, 7.3f);
		// A trigger sphere of radius 1.5 at height 0.5 on the goal line.
		go.GetComponent<SphereCollider> ().isTrigger = true;
		go.GetComponent<SphereCollider> ().radius = 1.5f;
		Goal g = go.AddComponent<Goal> ();
		g.Ball = ball;
		g.scoringTeam = scoringTeam;
		return g;
	}

	static GoalKeeper Keeper (string name, float x, int layer, string tag, CoreGame core, Ball ball, List<Sprite> heads) {
		GameObject go = At (Make (name, null, typeof(CapsuleCollider)), x, 0, 7.3f);
		go.layer = layer;
		go.tag = tag;
		// facing the field (he judges "in front" in his own frame)
		go.transform.LookAt (new Vector3 (0, 0, 7.3f));
		Rigidbody body = go.AddComponent<Rigidbody> ();
		body.isKinematic = true;
		go.AddComponent<AudioSource> ();
		Animation anim = go.AddComponent<Animation> ();
		anim.playAutomatically = false;
		// The last argument to Clip is true only for running, rest, walk and gk_guard_rest.
		foreach (string clip in new[] { "running", "rest", "walk", "gk_guard_rest" }) Clip (anim, clip, 1, true);
		foreach (string clip in new[] { "gk_clear_right_up", "gk_clear_left_up", "gk_clear_right_down", "gk_clear_left_down" }) Clip (anim, clip, 1.2f, false);
		foreach (string clip in new[] { "gk_throw_up", "gk_raise_ball", "gk_save", "gk_save_down", "gk_save_up" }) Clip (anim, clip, 0.8f, false);
		GoalKeeper k = go.AddComponent<GoalKeeper> ();
		k.Name = name;
		// distanceToJump is set to 5.
		k.distanceToJump = 5;
		k.coreGame = core;
		k.Ball = ball;
		k.centro_campo = core.centerOfFieldTransform;
		k.capsuleCollider = go.GetComponent<CapsuleCollider> ();
		k.rigidbody = body;
		k.spriteAnimator = go.AddComponent<Animator> ();
		k.headSprites = heads;
		// the keeper turns as a whole (its turns are judged in its own frame)
		k.rotatedTransform = go.transform;
		k.spriteRenderer = SprR (name + "Sprite", go.transform, "keeper_body");
		k.spriteSkinner = k.spriteRenderer.gameObject.AddComponent<Spriteskinner> ();
		k.spriteSkinner.spriteRenderer = k.spriteRenderer;
		k.spriteSkinner.subSkinners = new Spriteskinner[0];
		// the keeper's own kit: not re-skinned with the team
		k.spriteRenderer.gameObject.layer = 0;
		k.headSpriteRenderer = SprR (name + "Head", go.transform, "head0");
		k.voxelPlayerContainer = Off (Make (name + "Voxel", go.transform));
		k.spaceHelmetGO = Off (Make (name + "SpaceHelmet", go.transform));
		k.dummyBall = Off (Make (name + "DummyBall", go.transform));
		k.hitGround = new AudioClip { name = "hitGround", length = 0.3f };
		k.kick = new AudioClip { name = "kick", length = 0.2f };
		Make (name + "Smoke", go.transform).AddComponent<ParticleSystem> ();
		// the bones the keeper looks up by name
		Transform head = new GameObject ("Bip001 Head").transform;
		head.SetParent (go.transform, false);
		head.localPosition = new Vector3 (0, 1.6f, 0);
		head.gameObject.layer = layer;
		Transform hand = new GameObject ("Bip001 R Hand").transform;
		hand.SetParent (go.transform, false);
		hand.localPosition = new Vector3 (0.4f, 1.2f, 0.3f);
		hand.gameObject.layer = layer;
		return k;
	}

	static Player GamePlayer (string name, float x, float z, int layer, string tag, List<Sprite> heads, GameObject printR, GameObject printL, AudioClip[] steps) {
		// MakePlayer supplies the sprite renderer and the voxel container that the code below
		// builds on.
		Player p = MakePlayer (name, x, z, layer, tag, heads);
		GameObject go = p.gameObject;
		go.AddComponent<Rigidbody> ().isKinematic = true;
		go.AddComponent<AudioSource> ();
		SnowFootPrintsWorldyCup prints = go.AddComponent<SnowFootPrintsWorldyCup> ();
		prints.footprintR = printR;
		prints.footprintL = printL;
		prints.footSounds = steps;
		// the sprite: skinned by team, depth-sorted by z, casting shadows
		GameObject sprite = p.spriteRenderer.gameObject;
		p.spriteSkinner = sprite.AddComponent<Spriteskinner> ();
		p.spriteSkinner.spriteRenderer = p.spriteRenderer;
		// Like SkinTemplate, the shorts are a sub-skinner child with no sub-skinners of its own.
		Spriteskinner shorts = Add<Spriteskinner> (name + "Shorts", sprite.transform);
		shorts.spriteRenderer = SprR (name + "ShortsSprite", shorts.transform, "shorts");
		shorts.imASubSkinner = true;
		shorts.subSkinners = new Spriteskinner[0];
		p.spriteSkinner.subSkinners = new[] { shorts };
		sprite.AddComponent<SpriteDepthFixer> ();
		sprite.AddComponent<SpriteRendererEnableShadows> ();
		// the voxel model (shown only with Blackbox.shouldShowVoxel3DCharacters)
		VoxelPlayerSkinner voxel = p.voxelPlayerContainer.AddComponent<VoxelPlayerSkinner> ();
		voxel.skinViaMeshColors = p.voxelPlayerContainer.AddComponent<SkinViaMeshColors> ();
		Mesh mesh = new Mesh { name = name + "Voxels" };
		mesh.vertices = new Vector3[2];
		mesh.colors32 = new[] { new Color32 (255, 0, 0, 255), new Color32 (255, 255, 255, 255) };
		// The mesh's two vertex colours are the two inputs that Pairs sets.
		voxel.skinViaMeshColors.meshFilters = new[] { Add<MeshFilter> (name + "VoxelMesh", p.voxelPlayerContainer.transform) };
		voxel.skinViaMeshColors.meshFilters[0].sharedMesh = mesh;
		// Only the inputs are set here; the outputs stay as Pairs left them.
		Pairs (voxel.skinViaMeshColors);
		return p;
	}

	// A team's commands bubble with the players' head icons (each player's skinner shows in its own icon)
	static TeamCommandsUIController TeamUI (string name, Player[] players) {
		TeamCommandsUIController ui = Make (name, null, typeof(RectTransform)).AddComponent<TeamCommandsUIController> ();
		Transform t = ui.transform;
		ui.panelGO = Make (name + "Panel", t, typeof(RectTransform));
		ui.labelPlayer = Label (name + "Label", ui.panelGO.transform);
		ui.labelPlayerNPC = Label (name + "LabelNPC", ui.panelGO.transform);
		ui.defaultBubbleBg = Img (name + "Bubble", ui.panelGO.transform).gameObject;
		// Two outline bubbles, both starting inactive, beside the default bubble.
		ui.bubbleBgsWithOutline = new[] { Off (Img (name + "BubbleOutline0", ui.panelGO.transform).gameObject), Off (Img (name + "BubbleOutline1", ui.panelGO.transform).gameObject) };
		Image icon = Img (name + "Icon0", t);
		ui.teamUIHeadIconGOs = new[] { icon.gameObject, Img (name + "Icon1", t).gameObject };
		// iconImages holds only the first icon image.
		ui.iconImages = new List<Image> { icon };
		ui.teamUIHeadSkinControllerPlayerTeamNPC = HeadIcon (name + "HeadNPC", t);
		// The array has one slot fewer than there are players, because players[0] takes the player
		// slot. With two players it holds one head, and an empty players array would throw here.
		ui.teamUIHeadSkinControllersPlayerTeamNPC = new TeamUIHeadSkinController[players.Length - 1];
		for (int i = 0; i < players.Length; i++) {
			TeamUIHeadSkinController head = HeadIcon ("HeadIcon" + players[i].name, t);
			players[i].spriteSkinner.teamUIHeadSkinController = head;
			players[i].teamCommandsUIController = ui;
			if (i == 0) ui.teamUIHeadSkinControllerPlayer = head;
			else ui.teamUIHeadSkinControllersPlayerTeamNPC[i - 1] = head;
		}
		// This reads the head set in the loop, so it must come after it.
		ui.myTeamUIHeadIconGO = ui.teamUIHeadSkinControllerPlayer.gameObject;
		ui.humanPlayerNumIconImage = Img (name + "HumanNum", t, Spr ("p1"));
		ui.powerupContainerEmptySprite = Spr ("powerup_empty");
		ui.powerupContainerImage = Img (name + "Powerup", t, Spr ("powerup_full"));
		ui.panelGODeviceCconnected = Make (name + "DeviceConnected", t, typeof(RectTransform));
		ui.panelGODeviceNotCconnected = Make (name + "DeviceNotConnected", t, typeof(RectTransform));
		ui.blinkAnim = ui.gameObject.AddComponent<Animation> ();
		ui.blinkAnim.playAutomatically = false;
		Clip (ui.blinkAnim, "blink", 0.5f, false);
		return ui;
	}

	// An icon image that copies a player's sprites: the body here, the shorts in its sub-skinner
	static TeamUIHeadSkinController HeadIcon (string name, Transform parent) {
		// The icon mirrors a player's skinner tree: one image and one shorts sub-icon with no
		// sub-skinners.
		TeamUIHeadSkinController h = Add<TeamUIHeadSkinController> (name, parent);
		h.targetImage = h.gameObject.AddComponent<Image> ();
		TeamUIHeadSkinController sub = Add<TeamUIHeadSkinController> (name + "Shorts", h.transform);
		sub.targetImage = sub.gameObject.AddComponent<Image> ();
		sub.subSkinners = new TeamUIHeadSkinController[0];
		h.subSkinners = new[] { sub };
		return h;
	}

	// A carousel of items (each a shop item with a coloured renderer); lockStates 1 unlocked, 0 locked
	static SwipeMenu3DController Carousel (string name, Transform parent, string[] items, int[] lockStates, bool country, Text nameLabel, out ExampleShopItem[] shopItems) {
		GameObject go = Make (name, parent);
		SwipeMenu3DController swipe = go.AddComponent<SwipeMenu3DController> ();
		swipe.swipeCtrl = go.AddComponent<SwipeControl> ();
		swipe.isCountrySelector = country;
		swipe.nameLabel = nameLabel;
		swipe.obj = new Transform[items.Length];
		shopItems = new ExampleShopItem[items.Length];
		// lockStates must be at least as long as items. Colours vary by index: item 0 gets blue 0
		// and item 3 gets blue 0.6. Every item costs 500 coins or 0.99 in money.
		for (int i = 0; i < items.Length; i++) {
			GameObject item = Make (name + "Item" + i, go.transform);
			Renderer r = item.AddComponent<Renderer> ();
			r.sharedMaterial = Mat ("Standard");
			r.sharedMaterial.color = new Color (1, 0.8f, 0.2f * i);
			ExampleShopItem s = item.AddComponent<ExampleShopItem> ();
			s.m_Name = items[i];
			s.m_CharacterObject = item;
			s.lockState = lockStates[i];
			s.costToUnlock = 500;
			s.moneyCostToUnlock = 0.99f;
			swipe.obj[i] = item.transform;
			shopItems[i] = s;
		}
		return swipe;
	}

	// A shop over a carousel: its labels, its items, its selector (open/close view)
	static ExampleShopController Shop (string name, Transform parent, bool country, SwipeMenu3DController swipe, ExampleShopItem[] items,
		CoreGame core, SceneriesController sc, UnityStoreListener storeListener, ExampleOpenSelector selector, string savedKey) {
		// The shop takes the store manager and the in-app purchase UI manager from the store
		// listener's own object, so those components must already be there.
		ExampleShopController shop = Add<ExampleShopController> (name, parent);
		shop.isCountrySelector = country;
		shop.coreGame = core;
		shop.sceneriesController = sc;
		shop.unityStoreListener = storeListener;
		shop.unityStoreManager = storeListener.GetComponent<UnityStoreManager> ();
		shop.iABUIManagerWorldyCup = storeListener.GetComponent<IABUIManagerWorldyCup> ();
		shop.selectorUIController = selector;
		shop.m_ShopItems = items;
		shop.m_CharacterSelector = swipe.transform;
		shop.m_MoneyText = Label (name + "Money", parent).transform;
		shop.m_CoinPriceText = Label (name + "CoinPrice", parent).transform;
		shop.m_MoneyPriceText = Label (name + "MoneyPrice", parent).transform;
		shop.m_NameText = Label (name + "Name", parent).transform;
		shop.priceLabel = Label (name + "PriceLabel", parent);
		shop.headlineModeLabel = Label (name + "HeadlineMode", parent);
		shop.headlineLabel = Label (name + "Headline", parent);
		shop.savedIndexPlayerPrefs = savedKey;
		// The carousel and the shop point at each other. A CharacterSelectionController on the
		// carousel uses the same saved-index key and is handed to the selector.
		swipe.exampleShopController = shop;
		CharacterSelectionController select = swipe.gameObject.AddComponent<CharacterSelectionController> ();
		select.swipeMenu3DController = swipe;
		select.savedIndexPlayerPrefs = savedKey;
		selector.m_SelectionController = select;
		return shop;
	}

	static T Menu<T> (string name, CoreGame core, Transform canvas) where T : MenuController {
		T menu = Add<T> (name, null);
		menu.coreGame = core;
		// Each menu has one UI root under the canvas, and it starts inactive.
		menu.menuGameObjects = new[] { Off (Make (name + "UI", canvas, typeof(RectTransform))) };
		return menu;
	}

	static MenuController TeamMenu (CoreGame core, Transform canvas, UnityStoreListener storeListener, SceneriesController sc) {
		MenuControllerTeamSelection menu = Menu<MenuControllerTeamSelection> ("MenuTeamSelection", core, canvas);
		Transform ui = menu.menuGameObjects[0].transform;
		menu.targetTeam = TeamOption.team1;
		menu.backButton = Btn ("TeamBackButton", ui);
		menu.selectButton = Btn ("TeamSelectButton", ui);
		string[] names = new string[teamData.Length];
		int[] locks = new int[teamData.Length];
		// Every team is unlocked (1) in the team carousel.
		for (int i = 0; i < names.Length; i++) { names[i] = teamData[i][0]; locks[i] = 1; }
		ExampleShopItem[] items;
		menu.swipeMenu3DController = Carousel ("TeamCarousel", ui, names, locks, true, Label ("TeamNameLabel", ui), out items);
		menu.exampleOpenSelector = Add<ExampleOpenSelector> ("TeamSelector", ui);
		// Here the selector opens and closes the carousel itself; the scenery menu uses a separate
		// view object instead.
		menu.exampleOpenSelector.m_SelectorView = menu.swipeMenu3DController.gameObject;
		menu.exampleShopController = Shop ("ShopTeams", ui, true, menu.swipeMenu3DController, items, core, sc, storeListener, menu.exampleOpenSelector, "selectedTeamNameTeam1");
		menu.exampleShopController.menuControllerTeamSelection = menu;
		return menu;
	}

	static MenuController SceneryMenu (CoreGame core, Transform canvas, UnityStoreListener storeListener, SceneriesController sc) {
		MenuControllerScenerySelection menu = Menu<MenuControllerScenerySelection> ("MenuScenerySelection", core, canvas);
		Transform ui = menu.menuGameObjects[0].transform;
		menu.backButton = Btn ("SceneryBackButton", ui);
		menu.selectButton = Btn ("ScenerySelectButton", ui);
		menu.allSceneriesButton = Btn ("AllSceneriesButton", ui);
		menu.allSceneriesButtonLabel = Label ("AllSceneriesButtonLabel", menu.allSceneriesButton.transform);
		menu.allSceneriesAndNoAdsButton = Btn ("AllSceneriesAndNoAdsButton", ui);
		menu.allSceneriesAndNoAdsButtonLabel = Label ("AllSceneriesAndNoAdsButtonLabel", menu.allSceneriesAndNoAdsButton.transform);
		menu.selectedItemMarkerRect = Img ("SceneryMarker", ui);
		string[] names = new string[sc.sceneries.Count];
		int[] locks = new int[names.Length];
		// The locks come from isUnlocked after Build's overrides, so the two sceneries unlocked at
		// the start show as unlocked (1) and the rest as locked (0).
		for (int i = 0; i < names.Length; i++) { names[i] = sc.sceneries[i].displayName; locks[i] = sc.sceneries[i].isUnlocked ? 1 : 0; }
		// the view that opens with the menu: the carousel and its shop
		Transform view = Make ("SceneryView", ui).transform;
		ExampleShopItem[] items;
		menu.swipeMenu3DController = Carousel ("SceneryCarousel", view, names, locks, false, Label ("SceneryNameLabel", view), out items);
		menu.exampleOpenSelector = Add<ExampleOpenSelector> ("ScenerySelector", ui);
		menu.exampleOpenSelector.m_SelectorView = view.gameObject;
		menu.exampleShopController = Shop ("ShopSceneries", view, false, menu.swipeMenu3DController, items, core, sc, storeListener, menu.exampleOpenSelector, "SelectedSceneryIndex");
		return menu;
	}

	static MenuController SettingsMenu (CoreGame core, Transform canvas, UnityStoreListener storeListener) {
		MenuControllerSettingsMenu menu = Menu<MenuControllerSettingsMenu> ("MenuSettings", core, canvas);
		Transform ui = menu.menuGameObjects[0].transform;
		menu.unityStoreListener = storeListener;
		menu.audioButtonLabel = Label ("AudioButtonLabel", Btn ("AudioButton", ui).transform);
		menu.onscreenTouchControlsButtonLabel = Label ("TouchControlsButtonLabel", Btn ("TouchControlsButton", ui).transform);
		menu.debugLogLabelsButtonLabel = Label ("DebugLabelsButtonLabel", Btn ("DebugLabelsButton", ui).transform);
		menu.restorePurchasesButton = Btn ("RestorePurchasesButton", ui);
		menu.useAsControllerButton = Btn ("UseAsControllerButton", ui);
		// The cast relies on Make giving the object a RectTransform when asked for one.
		menu.selectedControlMarkerArrow = (RectTransform)Make ("SettingsArrow", ui, typeof(RectTransform)).transform;
		return menu;
	}

	static MenuController WifiMenu (CoreGame core, Transform canvas) {
		MenuControllerUseAsWifiTouchControllerMenu menu = Menu<MenuControllerUseAsWifiTouchControllerMenu> ("MenuWifi", core, canvas);
		Transform ui = menu.menuGameObjects[0].transform;
		menu.backButton = Btn ("WifiBackButton", ui);
		menu.infoPanelButton = Btn ("WifiInfoPanel", ui);
		menu.infoPanelLabel = Label ("WifiInfoLabel", menu.infoPanelButton.transform);
		menu.connectionClientControllerWorldyCup = Add<ConnectionClientControllerWorldyCup> ("WifiConnectionClient", ui);
		return menu;
	}

	static MenuController IngameMenu (CoreGame core, Transform canvas) {
		MenuControllerIngameUI menu = Menu<MenuControllerIngameUI> ("IngameUI", core, canvas);
		Transform ui = menu.menuGameObjects[0].transform;
		menu.pausePanel = Off (Make ("PausePanel", ui, typeof(RectTransform)));
		// The flag images are stored on CoreGame but sit under the in-game UI root.
		core.flagTeam1 = Img ("FlagTeam1", ui);
		core.flagTeam2 = Img ("FlagTeam2", ui);
		return menu;
	}
}
