/*
 * Drives the touch, gesture and effect scripts through the engine host. Helpers place a main
 * camera, boxes with colliders, Vuforia cards and a container's stayed model. Tests then set the
 * mouse position and button or send gesture messages, stepping one frame after each so scripts see
 * the input in Update. Results are read from transforms, Animator triggers, child counts of anchor
 * objects and the clip each SoundManager channel is playing. Several scripts read ShareObject
 * statics, which EngineTest resets before each test, so tests set them just before acting.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vuforia;
using Xunit;

public class TouchTests : EngineTest
{
	static Camera Cam(Vector3 at)
	{
		GameObject go = Child(null, "Camera", "MainCamera");
		go.transform.position = at;
		return go.AddComponent<Camera>();
	}

	// An object with a box collider (and an Animator for the tap scripts) at p.
	static GameObject Box(string name, Vector3 p, string tag = "Untagged", float size = 1f)
	{
		GameObject go = Child(null, name, tag);
		go.transform.position = p;
		go.transform.localScale = Vector3.one * size;
		go.AddComponent<Collider>();
		go.AddComponent<Animator>();
		return go;
	}

	static void Aim(Vector3 world)
	{
		// Needs Camera.main, so Cam must run first; the pointer goes to the screen projection of a
		// world point.
		Input.mousePosition = Camera.main.WorldToScreenPoint(world);
	}

	static void Press(bool down)
	{
		// Each press or release gets its own frame, so a tap is a down frame followed by an up
		// frame.
		Input.SetMouseButton(0, down);
		Host.Step();
	}

	static void Tap(GameObject go)
	{
		Aim(go.transform.position);
		Press(true);
		Press(false);
	}

	static GameObject Prefab(string path, Type destroyer)
	{
		// Substring(8) drops the 8-character "Effects/" folder from the name. The destroyer
		// component is added to the registered object so that its copies carry it.
		GameObject go = new GameObject(path.Substring(8));
		go.AddComponent(destroyer);
		Host.Register(path, go);
		return go;
	}

	// A card tagged Target with the given status and a first child model of the given scale.
	static Transform Card(TrackableBehaviour.Status status, float scale)
	{
		GameObject go = Child(null, "card", "Target");
		go.AddComponent<ImageTargetBehaviour>().SetStatus(status);
		Transform model = Child(go, "model").transform;
		model.localScale = Vector3.one * scale;
		return model;
	}

	static Transform Stayed(GameObject container, float scale)
	{
		// The stayed-model pinch limits follow initModelScale: in both pinch tests the ceiling is
		// 1.5 times it.
		ShareObject.initModelScale = scale;
		Transform model = Child(container, "stayed").transform;
		model.localScale = Vector3.one * scale;
		return model;
	}

	static void Send(Component c, string message, object arg = null)
	{
		// Delivers the message, then runs one frame so anything the script does on its next update
		// has happened.
		c.gameObject.SendMessage(message, arg);
		Host.Step();
	}

	static void Pinch(Component c, float delta)
	{
		Send(c, "OnPinch", new PinchGesture { Delta = delta });
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True(Vector3.Distance(expected, actual) < 1e-3f, expected + " vs " + actual);
	}

	static string Channel(int i)
	{
		AudioSource s = SoundManager.instance.GetComponentsInChildren<AudioSource>()[i];
		// A channel is reported by clip name only while it is playing.
		return s.isPlaying ? s.clip.name : null;
	}

	[Fact]
	public void FingerBridgePinchScalesTrackedCardsElseOnlyTheStayedModel()
	{
		FingerBridge bridge = new GameObject("bridge").AddComponent<FingerBridge>();
		GameObject container = Child(null, "container", "Container");
		Transform tracked = Card(TrackableBehaviour.Status.TRACKED, 1f), lost = Card(TrackableBehaviour.Status.NOT_FOUND, 1f);
		// Only the TRACKED card scales: +50 takes it from 1 to 1.3, and its scale is held between
		// 0.5 and 1.5.
		Pinch(bridge, 50f);
		Assert.Equal(1.3f, tracked.localScale.x, 4);
		Assert.Equal(1f, lost.localScale.x);
		Assert.Null(tracked.parent.GetComponent<MyChangeModelManger>());
		Pinch(bridge, 100f);
		Assert.Equal(1.5f, tracked.localScale.y);
		Pinch(bridge, -300f);
		Assert.Equal(0.5f, tracked.localScale.z);
		// Once a stayed model exists under the Container, pinches scale it instead of the card.
		// Its range is 100 to 300, half and one and a half times initModelScale 200.
		Transform stayed = Stayed(container, 200f);
		Pinch(bridge, 50f);
		Assert.Equal(205f, stayed.localScale.x, 3);
		Assert.Equal(0.5f, tracked.localScale.x);
		Assert.Null(container.GetComponent<MyFingerControl>());
		Pinch(bridge, 10000f);
		Assert.Equal(300f, stayed.localScale.x);
		Pinch(bridge, -10000f);
		Assert.Equal(100f, stayed.localScale.x);
	}

	[Fact]
	public void FingerBridgeDragTurnsTrackedCardModels()
	{
		FingerBridge bridge = new GameObject("bridge").AddComponent<FingerBridge>();
		Transform tracked = Card(TrackableBehaviour.Status.TRACKED, 1f), lost = Card(TrackableBehaviour.Status.NOT_FOUND, 1f);
		// Only the horizontal part of the drag turns the model: 2 units give −20° about y, and the
		// card that is not found stays put.
		Send(bridge, "OnDrag", new DragGesture { DeltaMove = new Vector2(2f, 5f) });
		Assert.True(Quaternion.Euler(0f, -20f, 0f) == tracked.localRotation);
		Assert.True(Quaternion.identity == lost.localRotation);
		Assert.Null(tracked.parent.GetComponent<MyChangeModelManger>());
	}

	[Fact]
	public void FingerBridgeTapPlaysTheAnimalOffUiWhileACardIsTracked()
	{
		FingerBridge bridge = new GameObject("bridge").AddComponent<FingerBridge>();
		new GameObject("events").AddComponent<EventSystem>();
		GameObject button = new GameObject("button");
		button.AddComponent<Image>();
		button.transform.position = new Vector3(100f, 100f, 0f);
		Sound("Animals/tiger");
		ShareObject.trackingName = "tiger";
		// Nothing plays while no card is tracked. Once tracking, the tap at (120, 90), close to
		// the Image at (100, 100), plays nothing, and the one at (600, 400) plays the tracked
		// animal's sound on channel 1.
		Input.mousePosition = new Vector3(600f, 400f, 0f);
		Send(bridge, "OnTap", new TapGesture());
		Assert.Null(Channel(1));
		ShareObject.isTracking = true;
		Input.mousePosition = new Vector3(120f, 90f, 0f);
		Send(bridge, "OnTap", new TapGesture());
		Assert.Null(Channel(1));
		Input.mousePosition = new Vector3(600f, 400f, 0f);
		Send(bridge, "OnTap", new TapGesture());
		Assert.Equal("Animals/tiger", Channel(1));
	}

	[Fact]
	public void FingerControlDoraPinchScalesTrackedCardsWithinLimitsElseTheStayedModel()
	{
		FingerControlDora dora = new GameObject("dora").AddComponent<FingerControlDora>();
		GameObject container = Child(null, "container", "Container");
		Transform tracked = Card(TrackableBehaviour.Status.TRACKED, 50f), lost = Card(TrackableBehaviour.Status.DETECTED, 50f);
		// DETECTED does not count as tracked. The card at 50 grows by 20 for a pinch of 2 and is
		// held between 25 and 100.
		Pinch(dora, 2f);
		Assert.Equal(70f, tracked.localScale.x);
		Assert.Equal(50f, lost.localScale.x);
		Assert.Null(tracked.parent.GetComponent<MyFingerControl>());
		Pinch(dora, 5f);
		Assert.Equal(100f, tracked.localScale.x);
		Pinch(dora, -10f);
		Assert.Equal(25f, tracked.localScale.x);
		// With a stayed model present, pinches move it instead: 5 adds 0.5 to 2, and its ceiling
		// is 3.
		Transform stayed = Stayed(container, 2f);
		Pinch(dora, 5f);
		Assert.Equal(2.5f, stayed.localScale.x, 4);
		Assert.Equal(25f, tracked.localScale.x);
		Assert.Null(container.GetComponent<MyFingerControl>());
		Pinch(dora, 50f);
		Assert.Equal(3f, stayed.localScale.x);
	}

	[Fact]
	public void MoveObjectFollowsThePointerWithTheGrabOffsetAndPausesRotation()
	{
		Cam(Vector3.zero);
		GameObject go = new GameObject("toy");
		go.transform.position = new Vector3(0f, 0f, 10f);
		go.AddComponent<MoveObject>();
		// Adding MoveObject also gives the object a MeshCollider.
		Assert.NotNull(go.GetComponent<MeshCollider>());
		Aim(new Vector3(0.3f, 0.2f, 10f));
		Press(true);
		Aim(new Vector3(2.3f, -0.8f, 10f));
		Host.Step();
		// Grabbed 0.3 right and 0.2 up from its centre, the object follows the pointer keeping
		// that offset: pointer (2.3, −0.8) puts it at (2, −1). Rotation is paused while held and
		// resumed on release.
		Near(new Vector3(2f, -1f, 10f), go.transform.position);
		Assert.False(ShareObject.isRotateObject);
		Press(false);
		Assert.True(ShareObject.isRotateObject);
	}

	/// <summary>
	/// Each row turns one condition off. Mouse X 2 turns the cube and the stayed model by −20°
	/// about y only with the button held, the pointer over a collider and
	/// ShareObject.isRotateObject true.
	/// </summary>
	[Theory]
	[InlineData(true, true, true, -20f)]
	[InlineData(false, true, true, 0f)]
	[InlineData(true, false, true, 0f)]
	[InlineData(true, true, false, 0f)]
	public void RotateObjectTurnsCubeAndStayedModelWhileHeldOverACollider(bool held, bool over, bool allowed, float turn)
	{
		Cam(Vector3.zero);
		Box("card", new Vector3(0f, 0f, 10f));
		Transform stayed = Child(Child(null, "container", "Container"), "stayed").transform;
		RotateObject rotate = new GameObject("rotate").AddComponent<RotateObject>();
		rotate.cube = new GameObject("cube").transform;
		// A frame runs before any input is set, so the script's first Update sees none.
		Host.Step();
		ShareObject.isRotateObject = allowed;
		Aim(new Vector3(over ? 0f : 5f, 0f, 10f));
		Input.SetAxis("Mouse X", 2f);
		Press(held);
		Assert.True(Quaternion.Euler(0f, turn, 0f) == rotate.cube.rotation);
		Assert.True(Quaternion.Euler(0f, turn, 0f) == stayed.rotation);
	}

	[Fact]
	public void PrefabAtPointPlacesCopiesOnTheSurfaceAtMostOncePerRate()
	{
		Camera cam = Cam(Vector3.zero);
		Box("wall", new Vector3(0f, 0f, 10f), size: 4f);
		GameObject dot = new GameObject("dot");
		dot.tag = "Copy";
		Host.Register("Model/dot", dot);
		PrefabAtPoint place = cam.gameObject.AddComponent<PrefabAtPoint>();
		place.@object = dot;
		place.rate = 0.25f;
		// The 4-unit box at z 10 has its near face at z 8, so the pointer at (1, 1, 8) hits that
		// face.
		Aim(new Vector3(1f, 1f, 8f));
		Host.Run(1f, 0.1f);
		// Without the button nothing is placed. Held for 1 s with rate 0.25, exactly four copies
		// appear at the hit point, with up along the face normal toward the camera. Copies keep
		// the dot's Copy tag, which is how they are counted.
		Assert.Empty(GameObject.FindGameObjectsWithTag("Copy"));
		Input.SetMouseButton(0, true);
		Host.Run(1f, 0.1f);
		GameObject[] copies = GameObject.FindGameObjectsWithTag("Copy");
		Assert.Equal(4, copies.Length);
		Near(new Vector3(1f, 1f, 8f), copies[0].transform.position);
		Near(Vector3.back, copies[0].transform.rotation * Vector3.up);
	}

	[Fact]
	public void TapsFireTriggersAndTheTappedSoundsRestartChannelTwo()
	{
		Cam(Vector3.zero);
		Sound("Niu", 5f);
		Sound("Yang", 5f);
		Sound("E", 5f);
		GameObject fly = Box("fly", new Vector3(-3f, 0f, 10f)), niu = Box("niu", new Vector3(-1.5f, 0f, 10f), "Niu");
		GameObject yang = Box("yang", new Vector3(0f, 0f, 10f), "Yang"), boy = Box("boy", new Vector3(0f, 2f, 10f));
		GameObject juan = Box("juan", new Vector3(1.5f, 0f, 10f)), e = Box("e", new Vector3(3f, 0f, 10f));
		fly.AddComponent<Dragonfly>();
		niu.AddComponent<XiaoHai>();
		yang.AddComponent<XiaoHai>();
		boy.AddComponent<XiaoHai>();
		juan.AddComponent<JuanZhou>();
		e.AddComponent<E>();
		// Dragonfly fires Play. XiaoHai on Niu or Yang plays the matching sound on channel 2,
		// while an untagged one only fires Play and leaves the channel alone.
		Tap(fly);
		Assert.Equal(new[] { "Play" }, fly.GetComponent<Animator>().triggers);
		Tap(niu);
		Assert.Equal("Niu", Channel(2));
		Tap(yang);
		Assert.Equal("Yang", Channel(2));
		Tap(boy);
		Assert.Equal(new[] { "Play" }, boy.GetComponent<Animator>().triggers);
		Assert.Equal("Yang", Channel(2));
		// JuanZhou fires Start when found, then Tap when tapped.
		juan.SendMessage("FoundJuan");
		Tap(juan);
		Assert.Equal(new[] { "Start", "Tap" }, juan.GetComponent<Animator>().triggers);
		// E fires O and plays E on channel 2.
		Tap(e);
		Assert.Equal(new[] { "O" }, e.GetComponent<Animator>().triggers);
		Assert.Equal("E", Channel(2));
		// The clip lasts 5 s, so still hearing it 8 s after the first tap means the second tap
		// restarted it.
		Host.Run(4f);
		Tap(e);
		Host.Run(4f);
		Assert.Equal("E", Channel(2));
	}

	[Fact]
	public void EPaticalEffectPutsTutuUnderItsAnchorForTenSeconds()
	{
		Prefab("Effects/Tutu4_E", typeof(DestroyEEffect));
		Transform a1 = Child(null, "a1", "EPartical1").transform, a2 = Child(null, "a2", "EPartical2").transform;
		a1.position = new Vector3(1f, 2f, 3f);
		a2.position = new Vector3(-1f, 0f, 0f);
		a2.localScale = Vector3.one * 2f;
		GameObject e1 = Box("e1", Vector3.zero, "E1"), e2 = Box("e2", Vector3.zero, "E2"), e = Box("e", Vector3.zero);
		foreach (GameObject go in new[] { e1, e2, e })
			go.AddComponent<E>();
		// An untagged E adds nothing. E1 and E2 put a Tutu4_E copy under the EPartical1 and
		// EPartical2 anchors, at each anchor's position.
		Send(e.transform, "EPaticalEffect");
		Assert.Equal(0, a1.childCount + a2.childCount);
		Send(e1.transform, "EPaticalEffect");
		Send(e2.transform, "EPaticalEffect");
		Assert.Equal(1, a1.childCount);
		Assert.Equal(1, a2.childCount);
		Near(a1.position, a1.GetChild(0).position);
		Near(a2.position, a2.GetChild(0).position);
		// The copies are still present at 9.9 s and gone by 10.1 s.
		Host.Run(9.9f);
		Assert.Equal(1, a1.childCount);
		Host.Run(0.2f);
		Assert.Equal(0, a1.childCount + a2.childCount);
	}

	[Fact]
	public void DaShengAppearsAndSmokesAtTheEffectForThreeSeconds()
	{
		Prefab("Effects/SmokeEffect", typeof(DestroySmoke));
		GameObject monkey = Box("monkey", new Vector3(1f, 0f, 0f));
		Transform effect = Child(monkey, "effect").transform;
		effect.localPosition = new Vector3(0f, 2f, 0f);
		DaSheng da = monkey.AddComponent<DaSheng>();
		da.effect = effect.gameObject;
		// Appearing fires Start on the monkey's Animator.
		Send(da, "DaShengApear");
		Assert.Equal(new[] { "Start" }, monkey.GetComponent<Animator>().triggers);
		// The smoke copy goes under the effect object at its world position, (1, 2, 0): the
		// monkey's (1, 0, 0) plus local (0, 2, 0). It is gone after 3 s.
		Send(da, "SmokeEffect");
		Assert.Equal(1, effect.childCount);
		Near(new Vector3(1f, 2f, 0f), effect.GetChild(0).position);
		Host.Run(2.9f);
		Assert.Equal(1, effect.childCount);
		Host.Run(0.2f);
		Assert.Equal(0, effect.childCount);
	}

	[Fact]
	public void PaoEffectExplodesUnderBianPaoWithItsSoundForTwoSeconds()
	{
		Prefab("Effects/Explosion", typeof(DestroyEffect));
		Sound("BianPao", 5f);
		Sound("E", 5f);
		SoundManager.instance.PlayMusic("E", 2, false);
		Transform pao = Child(null, "pao", "BianPao").transform;
		pao.position = new Vector3(0f, 1f, 4f);
		pao.localScale = Vector3.one * 3f;
		// BianPao takes channel 2 even though E is playing there.
		Send(new GameObject("fire").AddComponent<PaoEffect>(), "BianPaoEffect");
		Assert.Equal("BianPao", Channel(2));
		Assert.Equal(1, pao.childCount);
		Near(pao.position, pao.GetChild(0).position);
		// The explosion keeps world scale 1 under its parent scaled 3, and is gone after 2 s.
		Near(Vector3.one, pao.GetChild(0).lossyScale);
		Host.Run(1.9f);
		Assert.Equal(1, pao.childCount);
		Host.Run(0.2f);
		Assert.Equal(0, pao.childCount);
	}

	[Fact]
	public void TreeLookAtFacesTheCameraEveryFrame()
	{
		Camera cam = Cam(new Vector3(0f, 0f, -10f));
		Transform tree = new GameObject("tree").AddComponent<TreeLookAt>().transform;
		tree.position = new Vector3(10f, 0f, 0f);
		Host.Step();
		// Facing the camera from (10, 0, 0) toward (0, 0, −10) means forward along (−10, 0, −10),
		// normalized. Moving the camera to (10, 0, 10) turns it to +z on the next frame.
		Near(new Vector3(-1f, 0f, -1f).normalized, tree.rotation * Vector3.forward);
		cam.transform.position = new Vector3(10f, 0f, 10f);
		Host.Step();
		Near(Vector3.forward, tree.rotation * Vector3.forward);
	}

	[Fact]
	public void RotateParticles1TurnsAboutWorldYEachFrame()
	{
		Transform t = new GameObject("magic").AddComponent<RotateParticles1>().transform;
		t.rotation = Quaternion.Euler(30f, 0f, 0f);
		Host.Run(0.1f, 0.05f);
		Host.Step(0.5f);
		// The y turn multiplies from the left of the 30° x tilt, so it is about world y and the
		// tilt is kept.
		Assert.True(Quaternion.Euler(0f, 5.25f, 0f) * Quaternion.Euler(30f, 0f, 0f) == t.rotation);
	}
}
