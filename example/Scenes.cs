/*
 * Builds the menu and game scenes that the host registers with Engine.AddScene, entirely from
 * objects and components made in code. Small helpers make named objects, hidden pop-up roots,
 * text, animation clips and tappable buttons, and Menu and Game put them together. Common makes
 * the camera, sound and music objects that both scenes share, and returns the camera so Game can
 * add more components to it. Every reference between scripts is set here by assigning fields
 * directly.
 */
using System.Linq;
using Syvotor;
using UnityEngine;

/// <summary>
/// The scenes, built in code from the project's classes with their fields wired as a scene
/// would wire them. The camera shows 6 by 10 world units; art is plain named placeholders.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Sets the parent before the position, so x and y are world coordinates whatever the parent
	/// is; every object stands at z 0, in front of the camera that Common puts at z -10.
	/// </summary>
	static GameObject Make(string name, float x, float y, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = new Vector3(x, y, 0);
		return go;
	}

	/// <summary>
	/// Deactivating a pop-up root also takes its children out of activeInHierarchy. The collider
	/// look-ups and the host's show command then skip them until the root is activated again.
	/// </summary>
	static GameObject Hidden(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// With animated set, the object gets a 0.5 s "Pop" clip with no event and no end scale. Being
	/// the first clip added, it also becomes the Animation's default clip.
	/// </summary>
	static TextMesh Text(string name, float x, float y, string text, Transform parent = null, bool animated = false)
	{
		TextMesh t = Make(name, x, y, parent).AddComponent<TextMesh>();
		t.text = text;
		if (animated) t.gameObject.AddComponent<Animation>().AddClip(Clip(0.5f), "Pop");
		return t;
	}

	/// <summary>
	/// The event sits at the clip's very end, so it is sent on the frame where play time first
	/// reaches length, about 15 frames for 0.5 s at the host's 1/30 s step. It is sent before the
	/// end scale is applied.
	/// </summary>
	static AnimationClip Clip(float length, Vector3? endScale = null, string message = null)
	{
		AnimationClip clip = new AnimationClip { length = length, endScale = endScale };
		if (message != null) clip.AddEvent(new AnimationEvent { time = length, functionName = message });
		return clip;
	}

	/// <summary>
	/// At the camera's orthographic size of 5 on an 800-pixel-high screen, a world unit is 80
	/// pixels (2 × 5 / 800 = 0.0125 units a pixel). The 1.2 by 0.6 box is therefore 96 by 48
	/// pixels, and Physics2D.OverlapPoint finds it only while its object is active.
	/// </summary>
	static T Button<T>(string name, float x, float y, Transform parent = null) where T : ButtonClick, new()
	{
		GameObject go = Make(name, x, y, parent);
		go.tag = "ButtonClick";
		go.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
		go.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 0.6f);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Every scene-changing button in both scenes is made here, so all of them share the 0.5 s
	/// delay and their scene's single Fade animator.
	/// </summary>
	static ButtonChangeScene ChangeScene(string name, float x, float y, Transform parent, string scene, Animator fade)
	{
		ButtonChangeScene button = Button<ButtonChangeScene>(name, x, y, parent);
		button.sceneName = scene;
		button.delay = 0.5f;
		button.fade = fade;
		return button;
	}

	static AudioClip Sound(string name) { return new AudioClip { name = name }; }

	/// <summary>
	/// The camera with the raycasters and Escape for pause, and the kept sound and music objects.
	/// </summary>
	static GameObject Common()
	{
		// The MainCamera tag is what Camera.main looks for. Its x and y of 0 put the world origin
		// at the screen's centre, and z -10 leaves everything made at z 0 ahead of it along +z.
		GameObject cam = Make("Main Camera", 0, 0);
		cam.transform.position = new Vector3(0, 0, -10);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<RayCaster>();
		cam.AddComponent<Raycaster2D>();
		cam.AddComponent<TakeScreenshot>();
		GameObject sound = Make("SoundPlayer", 0, 0);
		sound.AddComponent<AudioSource>();
		sound.AddComponent<SoundPlayer>();
		GameObject music = Make("Music", 0, 0);
		music.AddComponent<AudioSource>().clip = Sound("music");
		music.AddComponent<MusicAndSoundConfig>();
		return cam;
	}

	/// <summary>
	/// The menu: play, options (music and sound), exit, more games, and the rate-us prompt.
	/// </summary>
	public static void Menu()
	{
		// The returned camera is not needed here; only Game adds more to it.
		Common();
		Animator fade = Make("Fade", 0, 0).AddComponent<Animator>();
		Make("InitGoogleAnalytics", 0, 0).AddComponent<InitGoogleAnalytics>();
		GameObject logo = Make("Logo", 0, 3f);
		logo.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "colour balls" };
		logo.AddComponent<ChangeSortingLayer>().layer = 3;

		GameObject main = Make("MainPanel", 0, 0);
		// Both pop-ups start hidden; the main panel's buttons reach them through their popUp
		// fields.
		GameObject options = Hidden(Make("OptionsPanel", 0, 0));
		GameObject exit = Hidden(Make("PopUpExit", 0, 0));
		ChangeScene("ButtonPlay", 0, 1f, main.transform, "game", fade);
		Button<ButtonPopUp>("ButtonOptions", 0, 0, main.transform).popUp = options;
		ButtonPopUp butExit = Button<ButtonPopUp>("ButtonExit", 0, -1f, main.transform);
		butExit.popUp = exit;
		butExit.butExit = true;
		Button<ButtonMoreGames>("ButtonMoreGames", -2f, -4f, main.transform).gameObject.AddComponent<PositionOnScreen>().offset = new Vector3(0.15f, 0.1f, 0);
		// Makes the music button at y 1 and the sound button at y 0 in the options panel. Each
		// points at its own SpriteRenderer and gets an "off" sprite named after it.
		foreach (bool isMusic in new[] { true, false })
		{
			ButtonConfig config = Button<ButtonConfig>(isMusic ? "ButtonMusic" : "ButtonSound", 0, isMusic ? 1f : 0f, options.transform);
			config.isMusic = isMusic;
			config.spriteRenderer = config.GetComponent<SpriteRenderer>();
			config.offTexture = new Sprite { name = (isMusic ? "ButtonMusic" : "ButtonSound") + " off" };
			config.clip = Sound("click");
		}
		// ButtonBack stands where ButtonExit stands, but in a different panel, so only the active
		// panel's button can be found there.
		Button<ButtonPopUp>("ButtonBack", 0, -1f, options.transform).popUp = main;
		Text("ExitText", 0, -1.6f, "QUIT?", exit.transform);
		ChangeScene("ButtonQuit", -1f, -2.2f, exit.transform, "exitgame", fade);
		Button<ButtonPopUp>("ButtonNo", 1f, -2.2f, exit.transform).popUp = main;

		GameObject rate = Hidden(Make("PopUpRate", 0, 0));
		Text("RateText", 0, -2.4f, "RATE US?", rate.transform);
		string[] names = { "ButtonRateNow", "ButtonNever", "ButtonLater" };
		// x = -1.5 + i × 1.5 places the three rate buttons at -1.5, 0 and 1.5, spaced wider than a
		// button's 1.2 width. Only the first gets a store address and only the second has never
		// set, so ButtonLater has neither.
		for (int i = 0; i < names.Length; i++)
		{
			ButtonRate button = Button<ButtonRate>(names[i], -1.5f + i * 1.5f, -3f, rate.transform);
			button.url = i == 0 ? "https://play.google.com/store/apps/details?id=com.example.colourballs" : string.Empty;
			button.never = i == 1;
		}
		Make("RateUs", 0, 0).AddComponent<RateUsPopUp>().popUp = rate;

		// The SDK's banner across the top tenth of the screen, loading again every 20 s.
		DBannerAd banner = Make("Banner", 0, 0).AddComponent<DBannerAd>();
		banner.adPos = new Rect(0, 0, 1, 0.1f);
		banner.adAlignment = AdAlignment.TopCenter;
		banner.refreshAfterSeconds = 20f;
		banner.autoRefresh = true;
	}

	public static void Game()
	{
		// The camera is kept for the pause wiring, the Escape key and the interstitial's clicker.
		GameObject cam = Common();
		Animator fade = Make("Fade", 0, 0).AddComponent<Animator>();

		Material[] materials = {
			new Material { name = "red", color = Color.red },
			new Material { name = "blue", color = Color.blue },
			new Material { name = "green", color = Color.green },
			new Material { name = "yellow", color = new Color(1, 1, 0) },
			new Material { name = "black", color = Color.black }
		};
		// Rotate and both RotateLines start disabled.
		Rotate rotate = Make("Balls", 0, 0).AddComponent<Rotate>();
		rotate.enabled = false;
		rotate.timerCap = 2f;
		rotate.rotationSpeed = 30f;
		rotate.lerpSpeed = 1f;
		RotateLines[] lines = new RotateLines[2];
		// Both line objects stand at (0, -0.6); the second turns at 40, twice the first's 20.
		for (int i = 0; i < 2; i++)
		{
			lines[i] = Make("Lines" + i, 0, -0.6f).AddComponent<RotateLines>();
			lines[i].gameObject.AddComponent<Renderer>().sharedMaterial = new Material { name = "lines" };
			lines[i].speed = 20f * (i + 1);
			lines[i].enabled = false;
		}

		Ball[] balls = new Ball[66];
		for (int i = 0; i < balls.Length; i++)
		{
			// Lays out 66 balls as 11 rows of 6. For example, i = 13 is column 1, row 2, so it
			// stands at (-1.8, -2.4). Rows are 0.6 apart and the radius is 0.28, so neighbouring
			// balls do not overlap.
			GameObject go = Make("Ball" + i, -2.5f + i % 6 * 0.7f, -3.6f + i / 6 * 0.6f, rotate.transform);
			go.tag = "GameClick";
			go.AddComponent<Renderer>();
			go.AddComponent<SphereCollider>().radius = 0.28f;
			// Vibrate is added first, so it is the default clip; it sends SwitchColor after 0.5 s
			// and leaves the scale alone.
			Animation anim = go.AddComponent<Animation>();
			anim.AddClip(Clip(0.5f, null, "SwitchColor"), "Vibrate");
			// BallScaleDown sends DestroyBallParent at 0.3 s. If that does not start another clip,
			// the scale then becomes zero, which Show reports as "scaled to nothing"; BallScaleUp
			// restores scale one and sends nothing.
			anim.AddClip(Clip(0.3f, Vector3.zero, "DestroyBallParent"), "BallScaleDown");
			anim.AddClip(Clip(0.3f, Vector3.one), "BallScaleUp");
			balls[i] = go.AddComponent<Ball>();
			balls[i].clipGood = Sound("good");
			balls[i].clipError = Sound("error");
		}
		// Built like a ball, but with radius 0.34 and only the scale-down clip. It is passed to
		// Engine.Prefab and given to the manager as superBall.
		GameObject superBall = Make("SuperBall", 0, 0);
		superBall.tag = "GameClick";
		superBall.AddComponent<Renderer>();
		superBall.AddComponent<SphereCollider>().radius = 0.34f;
		superBall.AddComponent<Animation>().AddClip(Clip(0.3f, Vector3.zero, "DestroyBallParent"), "BallScaleDown");
		SuperBall super = superBall.AddComponent<SuperBall>();
		super.clipGood = Sound("good");
		super.clipError = Sound("error");
		Engine.Prefab(superBall);

		BallsManager manager = Make("BallsManager", 0, 0).AddComponent<BallsManager>();
		manager.gos = balls;
		manager.ballsMaterials = materials;
		manager.superBall = superBall;
		manager.maxSuperBalls = 3;
		manager.countMaxBlacks = 4;

		GameObject great = Make("GreatBall", 0, 3.4f);
		great.AddComponent<Renderer>();
		great.AddComponent<Animation>().AddClip(Clip(0.5f), "GreatBallChange");
		GreatBall greatBall = great.AddComponent<GreatBall>();
		greatBall.t_ChangeMaterial = 5f;
		greatBall.clip = Sound("change");

		// The labels sit at y 4.5, the values at 4.1 and the animated extras at 3.7, all under the
		// top edge at y 5.
		Score score = Make("Score", 0, 0).AddComponent<Score>();
		score.scoreRealText = Text("ScoreLabel", -2f, 4.5f, "SCORE");
		score.t_Score = Text("ScoreText", -2f, 4.1f, "0000");
		score.t_morescore = Text("MoreScore", -2f, 3.7f, "", null, true);
		TimeGame timeGame = Make("Time", 0, 0).AddComponent<TimeGame>();
		timeGame.textRealTime = Text("TimeLabel", 2f, 4.5f, "TIME").gameObject;
		timeGame.t_TimerGame = Text("TimerText", 2f, 4.1f, "");
		timeGame.t_sumText = Text("SumTime", 2f, 3.7f, "", null, true);
		Tutorial tutorial = Text("Tutorial", 0, 0.5f, "Tap the balls of the big ball's colour").gameObject.AddComponent<Tutorial>();
		tutorial.timeGame = timeGame;

		GameObject popUpPause = Hidden(Make("PopUpPause", 0, 0));
		Text("PauseText", 0, 1.5f, "PAUSE", popUpPause.transform);
		ChangeScene("ButtonMenu", 0, -1f, popUpPause.transform, "menu", fade);
		ButtonPause pause = Button<ButtonPause>("ButtonPause", 2.6f, 4.6f);
		pause.gameObject.AddComponent<PositionOnScreen>().offset = new Vector3(0.92f, 0.96f, 0);
		pause.gameObject.AddComponent<ChangeSortingLayer>().layer = 5;
		ButtonContinue resume = Button<ButtonContinue>("ButtonContinue", 0, 0, popUpPause.transform);
		// Pause and continue get the same pop-up, camera, great ball, rotations, timer and
		// manager. Continue also gets the pause button, both as a component and as its object.
		pause.popUpPause = resume.popUpPause = popUpPause;
		pause.cam = resume.cam = cam;
		pause.clip = Sound("click");
		pause.greatBall = resume.greatBall = greatBall;
		pause.rotate = resume.rotate = rotate;
		pause.timeGame = resume.timeGame = timeGame;
		pause.ballMag = resume.ballMag = manager;
		pause.rotateLines = resume.rotateLines = lines;
		resume.butPause = pause;
		resume.buttonPause = pause.gameObject;
		// Escape on the camera triggers only the pause button.
		ButtonOnKey escape = cam.AddComponent<ButtonOnKey>();
		escape.key = KeyCode.Escape;
		escape.buttons = new ButtonClick[] { pause };

		// ButtonRetry and ButtonMenu repeat across pop-ups, so a name alone does not tell them
		// apart.
		GameObject popUpLost = Hidden(Make("PopUpLost", 0, 0));
		Text("LostText", 0, 2f, "TIME'S UP", popUpLost.transform);
		Text("BestLabel", 0, 1.2f, "BEST", popUpLost.transform);
		score.scoreBestAtLoose = Text("BestAtLoose", 0, 0.8f, "", popUpLost.transform);
		ChangeScene("ButtonRetry", -1f, -1f, popUpLost.transform, "game", fade);
		ChangeScene("ButtonMenu", 1f, -1f, popUpLost.transform, "menu", fade);
		GameObject popUpWin = Hidden(Make("PopUpWin", 0, 0));
		score.t_finalScore = Text("FinalScore", 0, 1.5f, "", popUpWin.transform);
		score.textNewBest = Hidden(Text("NewBest", 0, 2.5f, "NEW BEST!", popUpWin.transform).gameObject);
		ChangeScene("ButtonRetry", -1f, -1f, popUpWin.transform, "game", fade);
		ChangeScene("ButtonMenu", 1f, -1f, popUpWin.transform, "menu", fade);
		// Once it runs, the hidden win texture plays its 1 s default clip by itself. It then sends
		// PopUpWin to its object, which by then also carries the ShowTexture added below with
		// popUpWin set.
		GameObject win = Hidden(Make("WinTexture", 0, 0));
		win.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "you win" };
		Animation winAnimation = win.AddComponent<Animation>();
		winAnimation.AddClip(Clip(1f, null, "PopUpWin"), "WinTexture");
		winAnimation.playAutomatically = true;

		ParticleManager particles = Make("ParticleManager", 0, 0).AddComponent<ParticleManager>();
		particles.particle = Make("Particles", 0, 0).AddComponent<ParticleSystem>();
		Game game = Make("Game", 0, 0).AddComponent<Game>();
		game.greatBall = greatBall;
		game.ballsManager = manager;
		game.timeGame = timeGame;
		game.popUpLost = popUpLost;
		game.pause = pause.gameObject;
		game.psFells = Make("ParticlesFell", 0, 0).AddComponent<ParticleSystem>();
		game.explosion = Make("Explosion", 0, 0).AddComponent<ParticleSystem>();
		game.textureWin1 = win.AddComponent<ShowTexture>();
		game.textureWin1.popUpWin = popUpWin;
		// The interstitial's clicker is the camera's Raycaster2D, and Game holds it in its banner
		// field.
		Interstitial interstitial = Make("Interstitial", 0, 0).AddComponent<Interstitial>();
		interstitial.clicker = cam.GetComponent<Raycaster2D>();
		game.banner = interstitial;

		Test test = Make("Test", 0, 0).AddComponent<Test>();
		test.r = rotate;
		test.r2 = lines;
		test.onGui = true;
	}
}
