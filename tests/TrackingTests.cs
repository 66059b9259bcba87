/*
 * Exercises the AR card scripts inside the engine test host. Each test builds its scene from code,
 * drives the ImageTargetBehaviour status and the Host clock, then asserts what results. It checks
 * which clip and effect child play on models, which SoundManager channels sound, what ShareObject
 * records and which calls reach AndroidJavaObject. CardTest supplies the model and channel probes,
 * and TrackingTests adds builders for the voice hint, cards and the monkey scene. The card and
 * target fields always hold the last Card call, and ColoringCard and MonkeyScene end with
 * Host.Step so Start runs before a test changes status.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;
using S = Vuforia.TrackableBehaviour.Status;

// Helpers for the card scenes: models with clips and tagged effect children, channels, the voice hint.
public abstract class CardTest : EngineTest
{
	/// <summary>
	/// Order matters: Playing returns the first playing name in this order and tests index it, so
	/// indices 0 to 4 are the five actions, 5 is idle and 6 is appear.
	/// </summary>
	protected static readonly string[] Clips = { "action1_walk", "action2_run", "action3_attack", "action4_outlook", "action5_jump", "idle", "appear" };

	/// <summary>
	/// The i-th AudioSource under SoundManager in hierarchy order; channel 2 carries the start or
	/// dub sound and channel 3 the card or effect sound.
	/// </summary>
	protected static AudioSource Ch(int i) => SoundManager.instance.GetComponentsInChildren<AudioSource>()[i];

	/// <summary>
	/// Null means the channel is silent, so a finished or stopped sound reads as null rather than
	/// as its last clip.
	/// </summary>
	protected static string Clip(int i) => Ch(i).isPlaying ? Ch(i).clip.name : null;

	/// <summary>
	/// AddComponent on an inactive object defers Awake and OnEnable until SetActive(true), so set
	/// fills the fields before the component wakes; the object ends active whatever its state
	/// before.
	/// </summary>
	protected static T Add<T>(GameObject go, Action<T> set) where T : Component
	{
		go.SetActive(false);
		T c = go.AddComponent<T>();
		set(c);
		go.SetActive(true);
		return c;
	}

	/// <summary>
	/// The third argument of Child is the tag, as On shows. Every clip lasts one second, which is
	/// why Host.Run(1.1f) lets appear or an action end. With fx given, children are tagged fx1 to
	/// fx5 then appear, so child 0 is the first action effect and child 5 the appear effect. The
	/// control is added last so those children exist when it initialises.
	/// </summary>
	protected static GameObject Model(GameObject parent, string name, string fx = null, string appear = null, Type control = null)
	{
		GameObject m = Child(parent, name, name);
		Animation a = m.AddComponent<Animation>();
		foreach (string c in Clips)
			a.AddClip(new AnimationClip { name = c, length = 1f }, c);
		for (int i = 1; fx != null && i <= 6; i++)
			Child(m, "fx", i < 6 ? fx + i : appear);
		if (control != null)
			m.AddComponent(control);
		return m;
	}

	protected static string Playing(GameObject m) => Clips.FirstOrDefault(m.GetComponent<Animation>().IsPlaying);

	/// <summary>
	/// Tags of the active direct children in child order; an empty string when none is on, so a
	/// single tag means exactly one effect is shown.
	/// </summary>
	protected static string On(GameObject m) => string.Join(",", Enumerable.Range(0, m.transform.childCount)
		.Select(i => m.transform.GetChild(i).gameObject).Where(g => g.activeSelf).Select(g => g.tag));
}

public class TrackingTests : CardTest
{
	/// <summary>
	/// A test that builds a second card must copy target first, because Card overwrites card and
	/// target.
	/// </summary>
	GameObject container, card, monkey;
	ImageTargetBehaviour target;

	static T UI<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

	/// <summary>
	/// The names table takes lines of the form english/chinese; the hint script sits on an object
	/// tagged BtnScript and gets its images, button and name text before it wakes.
	/// </summary>
	static MadeVioceControl Voice(string table)
	{
		Add<RecordWithName>(new GameObject("names"), r => r.m_textAsset = new TextAsset(table));
		return Add<MadeVioceControl>(Child(null, "btns", "BtnScript"), m =>
		{
			m.VoiceText = UI<Image>("hint");
			m.btnVoice = UI<Button>("voice");
			m.imgOptions = UI<Image>("options");
			m.ScanLastNameText = UI<Text>("name");
		});
	}

	GameObject Card(string name, string tag = "Untagged")
	{
		card = Child(null, "card", tag);
		target = card.AddComponent<ImageTargetBehaviour>();
		target.TrackableName = name;
		return card;
	}

	// A colouring card: sound control, a model with a renderer and collider (off), a scroll child.
	GameObject ColoringCard(string name)
	{
		// The start sound and the per-card sound named after the trackable.
		Sound("ColoringCard/start");
		Sound("ColoringCard/" + name);
		container = Child(null, "container", "Container");
		Card(name).AddComponent<ColoringCardSoundControl>();
		GameObject m = Model(card, "model");
		// Renderer and collider start off so that the found handler enabling them can be observed.
		m.AddComponent<Renderer>().enabled = false;
		m.AddComponent<Collider>().enabled = false;
		GameObject juan = Child(card, "juan");
		juan.AddComponent<Animator>();
		juan.AddComponent<JuanZhou>();
		card.AddComponent<ColoringCardTrackableEventHandler>();
		Host.Step();
		return m;
	}

	// The dasheng (or DeskMonkey) card with its model and effects, both stay prefabs, the sounds.
	void MonkeyScene(bool desk)
	{
		container = Child(null, "container", "Container");
		// Both spellings are registered because the kept clone is named after its prefab, DaSheng
		// for the desk card and dasheng for the other.
		foreach (string p in new[] { "dasheng", "DaSheng" })
			Host.Register("Model/" + p, Model(null, p, "partical", "particalAppearScreen", typeof(ControlStayModelParticle)));
		Card(desk ? "DeskMonkey" : "dasheng", "Target").AddComponent<PlayAnimation>();
		card.AddComponent<Renderer>().enabled = false;
		card.AddComponent(desk ? typeof(DeskMonkeyTrackableEventHandler) : typeof(DefaultTrackableEventHandler));
		monkey = desk ? Model(card, "DeskMonkey", "DeskPartical", "DeskAppearScreen", typeof(ControlDeskMonkeyParticle))
			: Model(card, "MonkeySun", "action", "AppearScreen", typeof(ControlModelParticle));
		Sound("Dub/Dub0");
		// Dub0 is the found sound on channel 2; track i and E i are the dub and effect for action
		// i.
		for (int i = 0; i < 5; i++)
		{
			Sound("Dub/track" + i);
			Sound("Effect/E" + i);
		}
		Host.Step();
	}

	[Fact]
	public void ColoringCardFoundShowsTheCardWithItsSoundsScrollAndHint()
	{
		MadeVioceControl v = Voice("GuShi_JingYeSi/静夜思");
		GameObject m = ColoringCard("GuShi_JingYeSi");
		// A leftover child, to show that finding the card empties the container.
		Child(container, "left");
		// With this saved flag, finding the card calls the native player with its name; the next
		// test finds its card without the flag and sees no call.
		PlayerPrefs.SetInt("GuShi_JingYeSi", 1);
		target.SetStatus(S.DETECTED);
		Host.Step();
		Assert.Equal(0, container.transform.childCount);
		Assert.True(m.GetComponent<Renderer>().enabled && m.GetComponent<Collider>().enabled);
		Assert.Equal(("GuShi_JingYeSi", "GuShi_JingYeSi", true), (ShareObject.trackingName, ShareObject.trackingLastName, ShareObject.isTracking));
		Assert.Equal("appear", Playing(m));
		Assert.Equal("ColoringCard/start", Clip(2));
		Assert.Equal(new[] { "Start" }, card.GetComponentInChildren<Animator>().triggers);
		Assert.True(v.VoiceText.gameObject.activeSelf && v.btnVoice.interactable);
		Assert.Equal("静夜思", v.ScanLastNameText.text);
		Assert.Equal(new[] { "playPicSoundWithName(GuShi_JingYeSi)" }, AndroidJavaObject.calls);
		// At 1.1 s the one-second appear and start sound have ended: the model idles, channel 3
		// plays the card sound, and the hint stays until about two seconds after detection.
		Host.Run(1.1f);
		Assert.Equal("idle", Playing(m));
		Assert.Equal((null, "ColoringCard/GuShi_JingYeSi"), (Clip(2), Clip(3)));
		Assert.True(v.VoiceText.gameObject.activeSelf);
		Host.Run(1f);
		Assert.False(v.VoiceText.gameObject.activeSelf);
	}

	[Fact]
	public void ColoringCardOnlyFoundStatusesShowItAndLostStopsIt()
	{
		MadeVioceControl v = Voice("paradise_01/乐园");
		GameObject m = ColoringCard("paradise_01");
		// The enum order decides: each value from DETECTED upward counts as found and each lower
		// one as lost, with no native call or Start trigger while no voice is saved.
		foreach (S s in Enum.GetValues<S>())
		{
			target.SetStatus(s);
			Assert.Equal(s >= S.DETECTED, ShareObject.isTracking);
			Assert.Equal(s >= S.DETECTED, m.GetComponent<Renderer>().enabled);
		}
		Assert.Empty(AndroidJavaObject.calls);
		Assert.Empty(card.GetComponentInChildren<Animator>().triggers);
		target.SetStatus(S.NOT_FOUND);
		// Saves the voice flag under trackingLastName, paradise_01 after the loop, so the next
		// TRACKED plays the native voice.
		v.TransformCafToMp3NoticeToiPhone();
		target.SetStatus(S.TRACKED);
		Host.Run(1.1f);
		target.SetStatus(S.EXTENDED_TRACKED);
		Assert.Equal("ColoringCard/paradise_01", Clip(3));
		// Losing clears trackingName but keeps trackingLastName, stops channel 3 and the native
		// sound, and disables the hint and its button.
		target.SetStatus(S.NOT_FOUND);
		Assert.Equal(("", "paradise_01", false, null), (ShareObject.trackingName, ShareObject.trackingLastName, ShareObject.isTracking, Clip(3)));
		Assert.False(m.GetComponent<Renderer>().enabled || m.GetComponent<Collider>().enabled);
		Assert.False(v.VoiceText.gameObject.activeSelf || v.btnVoice.interactable);
		Assert.Equal(new[] { "playPicSoundWithName(paradise_01)", "StopSound()" }, AndroidJavaObject.calls);
		Host.Run(2f);
		Assert.Null(Clip(3));
	}

	[Theory, InlineData(false), InlineData(true)]
	public void MonkeyCardFoundShowsTheAppearEffectAndLostKeepsTheModelOnce(bool desk)
	{
		MonkeyScene(desk);
		// The first action effect is switched on so the assertion shows that finding hides it and
		// leaves only the appear effect.
		monkey.transform.GetChild(0).gameObject.SetActive(true);
		target.SetStatus(S.TRACKED);
		Assert.Equal(desk ? "DeskAppearScreen" : "AppearScreen", On(monkey));
		Assert.Equal("Dub/Dub0", Clip(2));
		Assert.True(card.GetComponent<Renderer>().enabled);
		target.SetStatus(S.NOT_FOUND);
		// By 1.5 s after loss the container holds one prefab clone at scale 200, equal to
		// ShareObject.initModelScale, idling with its appear effect on.
		Host.Run(1.5f);
		GameObject kept = container.transform.GetChild(0).gameObject;
		Assert.Equal((1, desk ? "DaSheng(Clone)" : "dasheng(Clone)", 200f, 200f), (container.transform.childCount, kept.name, kept.transform.localScale.x, ShareObject.initModelScale));
		Assert.Equal("idle", Playing(kept));
		Assert.Equal("particalAppearScreen", On(kept));
		Assert.False(card.GetComponent<Renderer>().enabled);
		Assert.Equal("", ShareObject.trackingName);
		// With the scale set to 100, a new find clears the kept clone, and the next loss adds a
		// fresh one while initModelScale stays 100.
		ShareObject.initModelScale = 100f;
		target.SetStatus(S.TRACKED);
		Host.Step();
		Assert.Equal(0, container.transform.childCount);
		target.SetStatus(S.NOT_FOUND);
		Assert.Equal((1, 100f), (container.transform.childCount, ShareObject.initModelScale));
	}

	/// <summary>
	/// dynamic, because the two controller types are called through the same method names.
	/// </summary>
	dynamic Controller(bool desk) => new GameObject("ui").AddComponent(desk ? typeof(DeskMonkeyAnimationController) : typeof(AnimationController));

	[Theory, InlineData(false), InlineData(true)]
	public void PlayButtonStepsThroughTheClipsAndStopButtonAlternates(bool desk)
	{
		MonkeyScene(desk);
		// Saved before Card("other") replaces target and card; the other card has its own
		// PlayAnimation model that must stay still.
		ImageTargetBehaviour t = target;
		GameObject other = Model(Card("other", "Target"), "otherModel");
		card.AddComponent<PlayAnimation>();
		t.SetStatus(S.TRACKED);
		dynamic ctl = Controller(desk);
		// i = n % 5 traces the expected step. Presses 1 to 4 give indices 1 to 4, press 5 wraps to
		// 0 and press 6 gives 1 again. Each step shows effect i+1, dub track i on channel 2 and
		// looping effect E i on channel 3.
		for (int n = 1; n <= 6; n++)
		{
			ctl.PlayAnimationButton();
			int i = n % 5;
			Assert.Equal((Clips[i], (desk ? "DeskPartical" : "action") + (i + 1)), (Playing(monkey), On(monkey)));
			Assert.Equal(("Dub/track" + i, "Effect/E" + i, true), (Clip(2), Clip(3), Ch(3).loop));
		}
		// A found-to-found change keeps the sixth press's effect and dub.
		t.SetStatus(S.EXTENDED_TRACKED);
		Assert.Equal(((desk ? "DeskPartical" : "action") + 2, "Dub/track1"), (On(monkey), Clip(2)));
		Host.Run(1.1f);
		Assert.Equal(("idle", null), (Playing(monkey), Playing(other)));
		// Stop alternates: the first call pauses, the second resumes the last action, action2_run.
		ctl.StopAnimationButton();
		Assert.Null(Playing(monkey));
		ctl.StopAnimationButton();
		Assert.Equal("action2_run", Playing(monkey));
	}

	[Theory, InlineData(false), InlineData(true)]
	public void PlayButtonDrivesTheStayedModelAndRestartsWhenContainerChanges(bool desk)
	{
		MonkeyScene(desk);
		target.SetStatus(S.TRACKED);
		dynamic ctl = Controller(desk);
		ctl.PlayAnimationButton();
		target.SetStatus(S.NOT_FOUND);
		Host.Step();
		GameObject kept = container.transform.GetChild(0).gameObject;
		// With a kept clone present, the press drives the clone from its own first action, and the
		// tracked model keeps action2_run from the earlier press.
		ctl.PlayAnimationButton();
		Assert.Equal(("action1_walk", "partical1", "Dub/track0"), (Playing(kept), On(kept), Clip(2)));
		Assert.Equal("action2_run", Playing(monkey));
		ctl.PlayAnimationButton();
		Assert.Equal("action2_run", Playing(kept));
		// Once the clone is gone and trackingName names another card, a press changes nothing: the
		// model stays idle and channel 2 silent.
		UnityEngine.Object.Destroy(kept);
		ShareObject.trackingName = "tiger";
		Host.Run(1.1f);
		ctl.PlayAnimationButton();
		Assert.Equal(("idle", null), (Playing(monkey), Clip(2)));
	}

	[Theory]
	[InlineData(typeof(ControlModelParticle), "action", "AppearScreen")]
	[InlineData(typeof(ControlDeskMonkeyParticle), "DeskPartical", "DeskAppearScreen")]
	[InlineData(typeof(ControlStayModelParticle), "partical", "particalAppearScreen")]
	public void EffectSwitchersShowOneEffectAtATime(Type type, string fx, string appear)
	{
		GameObject m = Model(null, "m", fx, appear, type);
		Host.Step();
		dynamic c = m.GetComponent(type);
		// Actions 1 to 5 each show only fx+a and action 0 only the appear effect; 6 is out of
		// range and leaves fx3 on.
		for (int a = 1; a <= 5; a++)
		{
			c.ShowParticalByAction(a);
			Assert.Equal(fx + a, On(m));
		}
		c.ShowParticalByAction(0);
		Assert.Equal(appear, On(m));
		c.ShowParticalByAction(3);
		c.ShowParticalByAction(6);
		Assert.Equal(fx + 3, On(m));
		c.ShowPartical();
		Assert.Equal(appear, On(m));
		UnityEngine.Object.DestroyImmediate(m.transform.GetChild(0).gameObject);
		c.HiddenPartical();
		Assert.Equal("", On(m));
		Assert.Throws<NullReferenceException>(() => { c.FindParticalTag(); c.ShowPartical(); });
		c.HiddenPartical();
	}

	[Fact]
	public void PlayAnimationPausesAndGoesIdleUnlessAppearPlays()
	{
		PlayAnimation p = new GameObject("card").AddComponent<PlayAnimation>();
		GameObject m = Model(p.gameObject, "m");
		// PlayIdleAnimation does not cut off appear; idle follows only once the one-second appear
		// ends, and after a pause it resumes idle and stays on it.
		p.PlayAnimationOnce();
		p.PlayIdleAnimation();
		Assert.Equal("appear", Playing(m));
		Host.Run(1.1f);
		Assert.Equal("idle", Playing(m));
		p.PauseAnimation();
		Assert.Null(Playing(m));
		p.PlayIdleAnimation();
		Host.Run(3f);
		Assert.Equal("idle", Playing(m));
	}

	[Fact]
	public void NamesTableGivesChineseNamesAndSkipsLinesWithoutSlash()
	{
		// Read from the test output directory, so the assertions check the shipped table entries.
		string shipped = System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "names.txt"));
		RecordWithName r = Add<RecordWithName>(new GameObject("names"), x => x.m_textAsset = new TextAsset(shipped));
		// Awake registers the component as the shared instance.
		Assert.Same(r, RecordWithName._instance);
		Assert.Equal(("大圣", "桌面小猴", "古诗静夜思"), (r.GetChineseNameWithEnglishName("dasheng"),
			r.GetChineseNameWithEnglishName("DeskMonkey"), r.GetChineseNameWithEnglishName("GuShi_JingYeSi")));
		Assert.Null(r.GetChineseNameWithEnglishName("lion"));
		// A line without a slash is skipped, and an unknown name gives null.
		r = Add<RecordWithName>(new GameObject("names"), x => x.m_textAsset = new TextAsset("no slash\ntiger/老虎"));
		Assert.Equal("老虎", r.GetChineseNameWithEnglishName("tiger"));
		Assert.Null(r.GetChineseNameWithEnglishName("no slash"));
	}

	[Fact]
	public void VoiceHintHidesOnceTwoSecondsAfterShowingAndSavesTheChoice()
	{
		MadeVioceControl v = Voice("tiger/老虎");
		ShareObject.trackingLastName = "tiger";
		// The second show at 1 s does not push the hide back: the hint is gone at 2.1 s, two
		// seconds after the first show.
		v.ShowVoiceText();
		Host.Run(1f);
		v.ShowVoiceText();
		Host.Run(1.1f);
		Assert.False(v.VoiceText.gameObject.activeSelf);
		v.ShowVoiceText();
		Host.Run(1f);
		Assert.True(v.VoiceText.gameObject.activeSelf);
		v.HideVoiceText();
		Assert.False(v.VoiceText.gameObject.activeSelf || v.btnVoice.interactable);
		// Saves 1 under trackingLastName and hides the options image; NotSaveVoice then writes 0
		// under the same key.
		v.TransformCafToMp3NoticeToiPhone();
		Assert.Equal((1, false), (PlayerPrefs.GetInt("tiger"), v.imgOptions.gameObject.activeSelf));
		v.NotSaveVoice();
		Assert.Equal(0, PlayerPrefs.GetInt("tiger"));
	}
}
