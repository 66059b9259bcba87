// The start: plays the host's part that Unity and the phone play in the app. It registers blank
// placeholder assets, builds the scenes the scripts name, and drives one short session through the
// scripts' own entry points, printing what they changed after each step.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public static class Program
{
	static readonly string[] clips = { "idle", "appear", "action1_walk", "action2_run", "action3_attack", "action4_outlook", "action5_jump" };

	/// <summary>
	/// Each Report call prints the state after one step of the session. Host.Run advances whole
	/// frames of 1/30 s, so Run(0.5f) is about 15 frames and Run(1f) about 30.
	/// </summary>
	public static int Main()
	{
		// Assets are registered before any level is built. Register takes registered game objects
		// out of the scene list, so the scripts can only reach them through Resources.Load and
		// copies.
		RegisterAssets();
		Host.AddLevel("Start", BuildStart);
		Host.AddLevel("Loading", BuildLoading);
		Host.AddLevel("AR", BuildAR);

		// LoadLevel clears the root objects that are not kept on load and calls BuildStart at
		// once. The Menu's scripts get Awake here, but Start waits for the first frame that Run
		// steps.
		Application.LoadLevel("Start");
		Host.Run(0.5f);
		Report("the menu is shown");

		// Find returns the first active object with this exact name, so each Find needs the scene
		// that built it to be the one loaded.
		GameObject.Find("Menu").GetComponent<ButtonSoundController>().PlayButtonMusic();
		GameObject.Find("Menu").GetComponent<MainMenuScript>().GotoLoadingScene("AR");
		Host.Run(1f);
		// Reading the slider after one second shows the loading progress partway through, before
		// the scripts move on to the AR level.
		Report("the AR button is pressed; loading slider at " + GameObject.Find("Slider").GetComponent<Slider>().value);
		Host.Run(4.5f);
		// After the 4.5 s run, one more frame is stepped before the camera settings are read.
		Host.Step();
		Report("loading is done; camera mode " + CameraDevice.Instance.mode + ", focus " + CameraDevice.Instance.focusMode);

		ImageTargetBehaviour dasheng = GameObject.Find("dasheng").GetComponent<ImageTargetBehaviour>();
		dasheng.SetStatus(TrackableBehaviour.Status.TRACKED);
		Host.Run(0.5f);
		Report("the dasheng card is found");

		AnimationController buttons = GameObject.Find("AnimationButtons").GetComponent<AnimationController>();
		buttons.PlayAnimationButton();
		Host.Step();
		Report("play is pressed");
		buttons.PlayAnimationButton();
		Host.Step();
		Report("play is pressed again");
		buttons.StopAnimationButton();
		Host.Step();
		Report("stop is pressed");

		dasheng.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
		Host.Step();
		Report("the dasheng card is lost, so its model stays on screen");

		// SendMessage calls OnPinch on every MonoBehaviour of FingerBridge whose single parameter
		// accepts a PinchGesture. A script without such a method is skipped.
		GameObject.Find("FingerBridge").SendMessage("OnPinch", new PinchGesture { Delta = 50f });
		Host.Step();
		Report("a pinch of 50");

		ImageTargetBehaviour poem = GameObject.Find("GuShi_JingYeSi").GetComponent<ImageTargetBehaviour>();
		poem.SetStatus(TrackableBehaviour.Status.TRACKED);
		Host.Step();
		Report("the colouring card is found");
		Host.Run(1.5f);
		Report("1.5 s later");
		Host.Run(1f);
		Report("1 s later");
		poem.SetStatus(TrackableBehaviour.Status.NOT_FOUND);
		Host.Step();
		Report("the colouring card is lost");
		return 0;
	}

	/// <summary>
	/// Lists every AudioSource under the sound manager by index. A playing channel shows its clip
	/// name, with the volume added only below 1, for example "1=scroll at 0.5". A silent channel
	/// shows "quiet". Only the AR level has the tagged objects read below, so every other level
	/// stops after the channels.
	/// </summary>
	static void Report(string step)
	{
		Console.WriteLine("== " + step);
		Console.WriteLine("   level: " + Application.loadedLevelName);
		Console.WriteLine("   channels: " + string.Join(", ", SoundManager.instance.GetComponentsInChildren<AudioSource>()
			.Select((s, i) => i + "=" + (s.isPlaying ? s.clip.name + (s.volume < 1f ? " at " + s.volume : "") : "quiet"))));
		if (Application.loadedLevelName != "AR")
			return;
		GameObject monkey = GameObject.FindGameObjectWithTag("MonkeySun");
		Console.WriteLine("   card model: " + Playing(monkey) + ", effects shown: " + Shown(monkey));
		GameObject container = GameObject.FindGameObjectWithTag("Container");
		// Only the first child of the container is reported, and only when it has one.
		if (container.transform.childCount > 0)
		{
			GameObject stayed = container.transform.GetChild(0).gameObject;
			Console.WriteLine("   on screen: " + stayed.name + " " + Playing(stayed) + ", scale " + stayed.transform.localScale.x + ", effects shown: " + Shown(stayed));
		}
		GameObject poem = GameObject.Find("GuShi_JingYeSi");
		// Child 0 of the card is the JingYeSi model, because BuildAR parents it before creating
		// the JuanZhou child. Changing that order would make this line report the scroll instead.
		Console.WriteLine("   colouring card model: " + Playing(poem.transform.GetChild(0).gameObject) + ", scroll triggers: "
			+ string.Join(" ", poem.GetComponentInChildren<Animator>().triggers));
		MadeVioceControl voice = GameObject.FindGameObjectWithTag("BtnScript").GetComponent<MadeVioceControl>();
		Console.WriteLine("   voice hint: " + (voice.VoiceText.gameObject.activeSelf ? "shown, " : "hidden, ") + "name \"" + voice.ScanLastNameText.text
			+ "\"; tracking \"" + ShareObject.trackingName + "\"");
	}

	/// <summary>
	/// Tries the names in clips in array order and reports the first one the Animation says is
	/// playing. If two clips play at once, the one earlier in the array wins. "still" means none of
	/// them is playing.
	/// </summary>
	static string Playing(GameObject model)
	{
		Animation animation = model.GetComponent<Animation>();
		string clip = clips.FirstOrDefault(c => animation.IsPlaying(c));
		return clip == null ? "still" : "playing " + clip;
	}

	/// <summary>
	/// The first Transform returned is the model's own, so Skip(1) leaves only the descendants.
	/// Inactive children are included in the search and then filtered on their own active flag, so
	/// a child whose parent is off still counts. An empty join prints "none".
	/// </summary>
	static string Shown(GameObject model)
	{
		string shown = string.Join(" ", model.GetComponentsInChildren<Transform>(true).Skip(1)
			.Where(t => t.gameObject.activeSelf).Select(t => t.gameObject.tag));
		return shown == "" ? "none" : shown;
	}

	static void RegisterAssets()
	{
		string[] sounds = { "BackgroundMusic", "button1", "scroll", "LoadingMusic", "Dub/Dub0", "ColoringCard/start", "ColoringCard/GuShi_JingYeSi" };
		// Seven fixed names plus Dub/track0 to Dub/track4 and Effect/E0 to Effect/E4 give 17
		// clips. Each is registered under "sounds/" followed by its name.
		foreach (string name in sounds.Concat(Enumerable.Range(0, 5).SelectMany(i => new[] { "Dub/track" + i, "Effect/E" + i })))
			Host.Register("sounds/" + name, AudioClip.Create(name, 1000, 1, 1000, false));
		Effect("Effects/Tutu4_E", typeof(DestroyEEffect));
		Effect("Effects/SmokeEffect", typeof(DestroySmoke));
		Effect("Effects/Explosion", typeof(DestroyEffect));
		// Two paths that differ only in case each get their own model, because asset lookup
		// compares paths exactly.
		Host.Register("Model/dasheng", Model("dasheng", typeof(ControlStayModelParticle), "partical", "particalAppearScreen"));
		Host.Register("Model/DaSheng", Model("DaSheng", typeof(ControlStayModelParticle), "partical", "particalAppearScreen"));
	}

	static void Effect(string path, Type destroyScript)
	{
		// Substring(8) removes the eight characters of "Effects/", so the objects are named
		// Tutu4_E, SmokeEffect and Explosion.
		Host.Register(path, new GameObject(path.Substring(8), destroyScript));
	}

	// A blank model: clips, a renderer and collider, its effect switcher and the tagged effects.
	static GameObject Model(string name, Type switcher, string actionTag, string appearTag)
	{
		GameObject model = new GameObject(name, typeof(Animation), typeof(Renderer), typeof(MeshCollider));
		foreach (string clip in clips)
			model.GetComponent<Animation>().AddClip(new AnimationClip { name = clip, length = 1f }, clip);
		// With actionTag "action", the children effect1 to effect5 are tagged action1 to action5.
		// A null tag adds no effect children.
		for (int i = 1; i <= 5 && actionTag != null; i++)
			Child(model, "effect" + i, actionTag + i);
		if (appearTag != null)
			Child(model, "appear", appearTag);
		// The switcher is added last. On an active object AddComponent sends Awake at once, so by
		// then the tagged children already exist.
		if (switcher != null)
			model.AddComponent(switcher);
		return model;
	}

	/// <summary>
	/// A null parent leaves the object at the root. The tag defaults to "Untagged", the same value
	/// a new GameObject starts with.
	/// </summary>
	static GameObject Child(GameObject parent, string name, string tag = "Untagged")
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		if (parent != null)
			go.transform.parent = parent.transform;
		return go;
	}

	static void BuildStart()
	{
		// A SoundManager that survived an earlier load is reused. FindObjectOfType gives null when
		// there is none, which converts to false, and a second manager would otherwise be made.
		if (!GameObject.FindObjectOfType<SoundManager>())
			new GameObject("SoundManager", typeof(SoundManager));
		new GameObject("BackgroundSound", typeof(BackgroundSound));
		new GameObject("Menu", typeof(ButtonSoundController), typeof(MainMenuScript));
	}

	static void BuildLoading()
	{
		Slider slider = new GameObject("Slider", typeof(Slider)).GetComponent<Slider>();
		slider.maxValue = 100f;
		GameObject loading = new GameObject("Loading");
		// The object is switched off while its scripts are added, so their Awake and OnEnable wait
		// until mainSlider is set. SetActive(true) then sends both.
		loading.SetActive(false);
		loading.AddComponent<Loading>().mainSlider = slider;
		loading.AddComponent<LoadingSound>();
		loading.SetActive(true);
	}

	static void BuildAR()
	{
		GameObject arCamera = new GameObject("ARCamera", typeof(VuforiaBehaviour), typeof(Camera), typeof(AndroidAutoFocus), typeof(FixProjectionMatrix), typeof(iOSBridge));
		// Camera.main finds this camera by its MainCamera tag. At z = -10 it is the origin of the
		// rays that mouse messages cast.
		Child(null, "Main Camera", "MainCamera").AddComponent<Camera>().transform.position = new Vector3(0f, 0f, -10f);
		Child(null, "container", "Container");

		GameObject ui = Child(null, "BtnScript", "BtnScript");
		// The same inactive-first order lets MadeVioceControl and ShowAndHidenVoice wake only
		// after all their references are filled in.
		ui.SetActive(false);
		MadeVioceControl voice = ui.AddComponent<MadeVioceControl>();
		voice.VoiceText = new GameObject("VoiceText", typeof(Image)).GetComponent<Image>();
		voice.VoiceText.gameObject.SetActive(false);
		voice.btnVoice = new GameObject("BtnVoice", typeof(Button)).GetComponent<Button>();
		voice.imgOptions = new GameObject("Options", typeof(Image)).GetComponent<Image>();
		voice.ScanLastNameText = new GameObject("ScanLastName", typeof(Text)).GetComponent<Text>();
		ui.AddComponent<ShowAndHidenVoice>().imgLongVoice = new GameObject("LongVoice", typeof(Image)).GetComponent<Image>();
		ui.SetActive(true);

		GameObject names = new GameObject("RecordWithName");
		names.SetActive(false);
		// names.txt is read from the program's own directory. File.ReadAllText throws if the file
		// is not there, which stops the AR level from being built.
		names.AddComponent<RecordWithName>().m_textAsset = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "names.txt")));
		names.SetActive(true);

		GameObject dasheng = Child(null, "dasheng", "Target");
		dasheng.AddComponent<ImageTargetBehaviour>().TrackableName = "dasheng";
		dasheng.AddComponent<PlayAnimation>();
		dasheng.AddComponent<DefaultTrackableEventHandler>();
		// The card's model carries the effect tags action1 to action5 and AppearScreen, and the
		// MonkeySun tag that Report looks up.
		GameObject monkey = Model("MonkeySun", typeof(ControlModelParticle), "action", "AppearScreen");
		monkey.tag = "MonkeySun";
		monkey.transform.parent = dasheng.transform;

		GameObject poem = Child(null, "GuShi_JingYeSi");
		poem.AddComponent<ImageTargetBehaviour>().TrackableName = "GuShi_JingYeSi";
		poem.AddComponent<ColoringCardSoundControl>();
		poem.AddComponent<ColoringCardTrackableEventHandler>();
		GameObject poemModel = Model("JingYeSi", null, null, null);
		poemModel.transform.parent = poem.transform;
		// The scroll child gets an Animator and a JuanZhou script. It is the card's second child.
		Child(poem, "JuanZhou").AddComponent<Animator>().gameObject.AddComponent<JuanZhou>();

		new GameObject("AnimationButtons", typeof(AnimationController));
		new GameObject("FingerBridge", typeof(FingerBridge));
	}
}
