/*
 * Tests the menu, loading, help, voice recording, capture, web and native bridge scripts and the
 * Vuforia camera helpers, each on fresh GameObjects in the engine host. Recorded Android calls are
 * read from AndroidJavaObject.calls. Output captures both Console text and native writes to file
 * descriptor 1 by pointing that descriptor at a temp file through libc. Recorder builds the
 * long-press voice UI shared by the two recording tests. Time-dependent checks advance Host by
 * fixed steps and read the state between them.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vuforia;
using Xunit;
using Mode = Vuforia.CameraDevice.CameraDeviceMode;

public class UiDeviceTests : EngineTest
{
	[DllImport("libc")] static extern int dup(int fd);
	[DllImport("libc")] static extern int dup2(int fd, int to);
	[DllImport("libc")] static extern int close(int fd);

	static T Ui<T>(string name = "ui") where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	// What the call writes: the log (Console) then the native side's printf (file descriptor 1).
	static string Output(Action act)
	{
		string file = Path.GetTempFileName();
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		// A duplicate of descriptor 1 is kept for restoring; the finally puts it and Console back
		// even if act throws.
		int saved = dup(1);
		using (FileStream f = new FileStream(file, FileMode.Open))
		{
			// Native printf output now lands in the temp file, while Console text goes to log.
			dup2((int)f.SafeFileHandle.DangerousGetHandle(), 1);
			Console.SetOut(log);
			try { act(); }
			finally { dup2(saved, 1); close(saved); Console.SetOut(console); }
		}
		string native = File.ReadAllText(file);
		File.Delete(file);
		// Log text comes first, so managed lines precede native ones whatever the call order.
		return log + native;
	}

	[Fact]
	public void MainMenuButtonsLoadTheirLevels()
	{
		MainMenuScript menu = Ui<MainMenuScript>("Menu");
		// The target level is stored in ShareObject.b_name, and Loading loads it later.
		menu.GotoLoadingScene("AR");
		Assert.Equal(("AR", "Loading"), (ShareObject.b_name, Application.loadedLevelName));
		menu.GotoOption();
		Assert.Equal("About", Application.loadedLevelName);
		menu.GotoStart();
		Assert.Equal("Start", Application.loadedLevelName);
	}

	[Fact]
	public void LoadingFillsTheSliderThenLoadsTheStoredLevelAfterFiveSeconds()
	{
		Slider slider = null;
		// The Loading level's content is built when it loads, so slider is assigned during
		// GotoLoadingScene.
		Host.AddLevel("Loading", () =>
		{
			slider = Ui<Slider>("Slider");
			slider.maxValue = 100f;
			Ui<Loading>("Loading").mainSlider = slider;
		});
		Ui<MainMenuScript>("Menu").GotoLoadingScene("AR");
		// At 1/60 s per frame the slider gains 0.5 a frame: 193 frames give 96.5, the next frame
		// shows the maximum 100, and it holds there.
		for (int i = 0; i < 193; i++)
			Host.Step(1f / 60f);
		Assert.Equal(96.5f, slider.value);
		Host.Step(1f / 60f);
		Assert.Equal(100f, slider.value);
		Host.Step(1f / 60f);
		Assert.Equal(100f, slider.value);
		// 195 frames are 3.25 s; 1.7 s more (4.95 s) still shows Loading, and 0.1 s more (5.05 s)
		// has loaded the level stored in b_name.
		Host.Run(1.7f, 1f / 60f);
		Assert.Equal("Loading", Application.loadedLevelName);
		Host.Run(0.1f, 1f / 60f);
		Assert.Equal("AR", Application.loadedLevelName);
	}

	[Fact]
	public void HelpShowsWhileShowHelpAndTheButtonOpensItOnlyOnceClosed()
	{
		GameObject help = null;
		HelpInterface hi = null;
		Host.AddLevel("AR", () =>
		{
			// Tagged so HelpInterface can find it by tag when the level starts.
			help = new GameObject("Help") { tag = "HelpInterface" };
			hi = Ui<HelpInterface>("HelpScript");
		});
		Application.LoadLevel("AR");
		Host.Step();
		Assert.True(help.activeSelf);
		// When hidden by hand while showHelp is still set, the button does not reopen it; it does
		// so only after CloseHelpInterface clears showHelp.
		help.SetActive(false);
		hi.ClickHelpButton();
		Assert.False(help.activeSelf);
		help.SetActive(true);
		hi.CloseHelpInterface();
		Assert.False(help.activeSelf || ShareObject.showHelp);
		hi.ClickHelpButton();
		Assert.True(help.activeSelf);
		// With showHelp cleared, reloading the level keeps the help hidden.
		Application.LoadLevel("AR");
		Host.Step();
		Assert.False(help.activeSelf);
	}

	[Fact]
	public void SliderAndHelpImageStayInStep()
	{
		Slider slider = Ui<Slider>();
		Image image = Ui<Image>();
		image.transform.localPosition = new Vector3(3f, 100f, 0f);
		ActiveSlider bySlider = Ui<ActiveSlider>();
		bySlider.mainSlider = slider;
		bySlider.mainImage = image;
		ActiveHelpImage byImage = Ui<ActiveHelpImage>();
		byImage.mainSlider = slider;
		byImage.mainImage = image;
		Host.Step();
		// The asserted pairs fit y = 100 + 850·value: 0.5 gives 525, and y 270 gives 0.2. The x
		// offset of 3 is reset to 0, and the two scripts map in opposite directions.
		slider.value = 0.5f;
		bySlider.OnSlideEvent();
		Assert.Equal(new Vector3(0f, 525f, 0f), image.transform.localPosition);
		image.transform.localPosition = new Vector3(0f, 270f, 0f);
		byImage.OnSlideEvent();
		Assert.Equal(0.2f, slider.value, 5);
	}

	[Fact]
	public void VoicePanelShowsAtOriginAndHidesBelow()
	{
		ShowAndHidenVoice voice = Ui<ShowAndHidenVoice>();
		voice.imgLongVoice = Ui<Image>();
		voice.imgLongVoice.transform.position = new Vector3(7f, 8f, 0f);
		voice.ShowImgLongVoice();
		Assert.Equal(Vector3.zero, voice.imgLongVoice.rectTransform.position);
		voice.ShowImgTogbar();
		Assert.Equal(new Vector3(0f, -500f, 0f), voice.imgLongVoice.rectTransform.position);
	}

	[Fact]
	public void BridgeObjAppendsEachResultAsALine()
	{
		BridgeObj bridge = Ui<BridgeObj>();
		bridge.logText = Ui<Text>();
		// SendMessage reaches GetVoiceStr by name; each string is appended with a newline.
		bridge.gameObject.SendMessage("GetVoiceStr", "ni hao");
		bridge.gameObject.SendMessage("GetVoiceStr", "zai jian");
		Assert.Equal("ni hao\nzai jian\n", bridge.logText.text);
	}

	/// <summary>
	/// Hold-to-record UI: the voice and panel scripts share an object tagged BtnScript, and both
	/// button images start hidden. One step runs Start, and trackingLastName names the recording.
	/// </summary>
	sealed class Recorder
	{
		public BtnLongPress press;
		public MadeVioceControl made;
		public ShowAndHidenVoice voice;

		public Recorder()
		{
			ShareObject.trackingLastName = "dasheng";
			GameObject scripts = new GameObject("Scripts") { tag = "BtnScript" };
			made = scripts.AddComponent<MadeVioceControl>();
			made.VoiceText = Ui<Image>("Hint");
			made.btnVoice = Ui<Button>();
			voice = scripts.AddComponent<ShowAndHidenVoice>();
			voice.imgLongVoice = Ui<Image>("Panel");
			press = Ui<BtnLongPress>("Press");
			press.numberText = Ui<Text>();
			press.imgVoice = Ui<Image>("Voice");
			press.imgOptions = Ui<Image>("Options");
			press.imgVoice.gameObject.SetActive(false);
			press.imgOptions.gameObject.SetActive(false);
			Host.Step();
		}

		public void Down() { press.OnPointerDown(new PointerEventData(EventSystem.current)); }
		public void Up() { press.OnPointerUp(new PointerEventData(EventSystem.current)); }
		/// <summary>
		/// Counting StopRecord calls tells whether a stop fired and how often.
		/// </summary>
		public int Stops { get { return AndroidJavaObject.calls.Count(c => c == "StopRecord()"); } }
	}

	[Fact]
	public void HoldingTheButtonRecordsWithACountdownAndReleasingStops()
	{
		// The start sound lasts 0.5 s and the card sound 10 s, so channel 3 is playing when
		// recording begins.
		Sound("ColoringCard/start", 0.5f);
		Sound("ColoringCard/dasheng", 10f);
		ColoringCardSoundControl ccsc = ShareObject.ccsc = Ui<ColoringCardSoundControl>();
		ccsc.PlayCurrentCardStartMusic("dasheng");
		Host.Run(1f);
		Assert.True(SoundManager.instance.IsPlayingOnChannel(3));
		Recorder r = new Recorder();
		// Pressing silences channel 3, shows the recording image, starts the native recorder with
		// the card name and shows 59.
		r.Down();
		Assert.False(SoundManager.instance.IsPlayingOnChannel(3));
		Assert.True(r.press.imgVoice.gameObject.activeSelf);
		Assert.Equal("59", r.press.numberText.text);
		Assert.Equal(new[] { "BeginRecordWithName(dasheng)" }, AndroidJavaObject.calls);
		// The countdown drops one per second: 2.1 s later it reads 57.
		Host.Run(2.1f);
		Assert.Equal("57", r.press.numberText.text);
		// Release stops once, hides the recording image and hint, shows the options, drops the
		// panel to y -500 and freezes the countdown; the card sound does not resume.
		r.Up();
		Assert.Equal(1, r.Stops);
		Assert.False(r.press.imgVoice.gameObject.activeSelf || r.made.VoiceText.gameObject.activeSelf);
		Assert.True(r.press.imgOptions.gameObject.activeSelf);
		Assert.Equal(new Vector3(0f, -500f, 0f), r.voice.imgLongVoice.transform.position);
		Host.Run(2f);
		Assert.Equal("57", r.press.numberText.text);
		Assert.False(SoundManager.instance.IsPlayingOnChannel(3));
	}

	[Fact]
	public void AQuickReleaseStopsASecondLaterAndZeroStopsOnce()
	{
		Recorder r = new Recorder();
		r.Down();
		// A release after 0.5 s does not stop at once: no stop 0.9 s later, one stop by 1.1 s.
		Host.Run(0.5f);
		r.Up();
		Host.Run(0.9f);
		Assert.Equal(0, r.Stops);
		Host.Run(0.2f);
		Assert.Equal(1, r.Stops);
		r.Down();
		// A full hold shows 1 at 58.5 s. By 59.5 s it reaches 0 and stops on its own, still only
		// once 3 s later, with the options shown.
		Host.Run(58.5f);
		Assert.Equal(("1", 1), (r.press.numberText.text, r.Stops));
		Host.Run(1f);
		Assert.Equal(("0", 2), (r.press.numberText.text, r.Stops));
		Host.Run(3f);
		Assert.Equal(2, r.Stops);
		Assert.True(r.press.imgOptions.gameObject.activeSelf);
	}

	[Fact]
	public void CaptureHidesTheUiThenSavesOnePicture()
	{
		GameObject ui = new GameObject("UI"), mark = new GameObject("Mark");
		GameObject go = new GameObject("Capture");
		// Inactive while the fields are set, so the component wakes with hideUI and markUI
		// assigned; enabling hides the mark.
		go.SetActive(false);
		CaptureScreen capture = go.AddComponent<CaptureScreen>();
		capture.hideUI = ui;
		capture.markUI = mark;
		go.SetActive(true);
		Assert.False(mark.activeSelf);
		Host.Step();
		// Capture hides the UI and shows the mark at once and saves nothing for at least 1.9 s. It
		// saves within 30 frames, and about 0.2 s later the UI returns and the mark hides; one
		// picture is recorded.
		capture.CaptureAndroid();
		Assert.Equal((false, true), (ui.activeSelf, mark.activeSelf));
		Host.Run(1.9f);
		Assert.Equal((false, true, 0), (ui.activeSelf, mark.activeSelf, ScreenshotManager.saved.Count));
		for (int i = 0; i < 30 && ScreenshotManager.saved.Count == 0; i++)
			Host.Step();
		Assert.Equal((false, true), (ui.activeSelf, mark.activeSelf));
		Host.Run(0.2f);
		Assert.Equal((true, false), (ui.activeSelf, mark.activeSelf));
		Host.Run(1f);
		Assert.Equal(new[] { "EvtaTo/EvtaTo" }, ScreenshotManager.saved);
	}

	[Fact]
	public void WebButtonsOpenTheirAddressesAndCallMeReachesNative()
	{
		OpenAndroidWeb web = Ui<OpenAndroidWeb>();
		// OpenURL lines reach the log and CallMe reaches native output; Output puts the log text
		// first.
		string output = Output(() =>
		{
			web.OpenWebGuangwang();
			web.OpenWebTaobao();
			web.OpenWebFmi();
			web.CallMe();
		});
		Assert.Equal("OpenURL http://www.brand-home.example/\nOpenURL https://shop.example/shop/view_shop.htm\n"
			+ "OpenURL http://www.partner-cloud.example/dream\nnative CallMe()\n", output);
	}

	[Fact]
	public void ShareButtonAndEachWrapperReachTheirNativeFunctions()
	{
		string output = Output(() =>
		{
			// Each wrapper prints its native function name and argument, in call order.
			Ui<SharePlatform>().ClickShareButton();
			InteropCall.Wrap_SavePhoto("/photos/a.png");
			InteropCall.Wrap_PlayPicSoundWithName("dasheng");
			InteropCall.Wrap_StopPicSoundWithName("dasheng");
			InteropCall.Wrap_BeginRecord();
			InteropCall.Wrap_StopRecore();
			InteropCall.Wrap_TransformCafToMp3WithName("dasheng");
			InteropCall.Wrap_CallMe();
		});
		Assert.Equal("native PresentShareView()\nnative _SavePhoto(/photos/a.png)\nnative PlayPicSoundWithName(dasheng)\n"
			+ "native StopPicSoundWithName(dasheng)\nnative BeginRecord()\nnative StopRecore()\n"
			+ "native TransformCafToMp3WithName(dasheng)\nnative CallMe()\n", output);
	}

	[Fact]
	public void AutoFocusIsSetWhenVuforiaStartsAndOnResumeOnly()
	{
		GameObject arCamera = new GameObject("ARCamera");
		arCamera.AddComponent<VuforiaBehaviour>();
		// Focus is set once Vuforia has started, on the first step.
		Ui<AndroidAutoFocus>();
		Host.Step();
		Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.Instance.focusMode);
		CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
		// Pausing leaves focus alone; resuming sets continuous autofocus again.
		arCamera.SendMessage("OnApplicationPause", true);
		Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_NORMAL, CameraDevice.Instance.focusMode);
		arCamera.SendMessage("OnApplicationPause", false);
		Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.Instance.focusMode);
	}

	/// <summary>
	/// Each row gives the model string sent from the native side, the mode selected beforehand and
	/// the mode the running camera must have after the bridge's first step.
	/// </summary>
	[Theory]
	[InlineData("6s", Mode.MODE_OPTIMIZE_SPEED, Mode.MODE_DEFAULT)]
	[InlineData("ceshi", Mode.MODE_DEFAULT, Mode.MODE_OPTIMIZE_QUALITY)]
	[InlineData("7", Mode.MODE_DEFAULT, Mode.MODE_OPTIMIZE_SPEED)]
	[InlineData("6sp", Mode.MODE_OPTIMIZE_QUALITY, Mode.MODE_OPTIMIZE_QUALITY)]
	public void IOSBridgeRestartsTheCameraInTheModelsMode(string model, Mode before, Mode after)
	{
		// Sent first so iOSMobileType holds the model before the bridge starts.
		Ui<iOSMobileType>("Xcode").gameObject.SendMessage("GetMobileFromXcode", model);
		CameraDevice.Instance.SelectVideoMode(before);
		Ui<VuforiaBehaviour>("ARCamera");
		Ui<iOSBridge>("iOSBridge");
		Host.Step();
		Assert.Equal(after, CameraDevice.Instance.mode);
		Assert.True(CameraDevice.Instance.running);
	}

	[Fact]
	public void ProjectionNoiseIsClearedOnEachArCamera()
	{
		VuforiaBehaviour vuforia = Ui<VuforiaBehaviour>("ARCamera");
		Camera[] cams = { vuforia.gameObject.AddComponent<Camera>(), Child(vuforia.gameObject, "Eye").AddComponent<Camera>() };
		Matrix4x4 expected = cams[0].projectionMatrix;
		foreach (Camera cam in cams)
		{
			// Matrix4x4 is a struct, so each camera gets its own perturbed copy of the original.
			Matrix4x4 m = expected;
			m[1] = 1e-7f;
			m[2] = -5e-7f;
			m[3] = 2e-6f;
			cam.projectionMatrix = m;
		}
		// Entries 1 and 2 must return to their original values while entry 3 keeps 2e-6, on both
		// the ARCamera and its child camera.
		expected[3] = 2e-6f;
		Ui<FixProjectionMatrix>();
		Host.Step();
		Assert.All(cams, c => Assert.Equal(expected, c.projectionMatrix));
	}
}
