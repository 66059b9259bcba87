/*
 * Two Vuforia trackable handlers react when their image target is found or lost. When a target is
 * found, each handler removes the first child of the shared Container, enables every renderer and
 * collider under the target and, for its own target name, shows the appear particle and plays the
 * arrival sound. When a target is lost, each handler stops music, and for its own target it passes
 * the Container to ModelStayScreen.StayModel, then disables the renderers and colliders. Each
 * handler registers itself with its TrackableBehaviour in Start, so callbacks start only after
 * Start has run. ShareObject.trackingName holds the found target's name and is empty after a loss.
 * Each class also keeps static references to five action effects and an appear screen, which
 * FindParticalTag fills and the static methods toggle.
 */
using UnityEngine;
using Vuforia;

namespace Vuforia
{
	/// <summary>
	/// Handles the dasheng target. Its particle fields are static, so every instance of this class
	/// shares them, and one FindParticalTag call serves all of them.
	/// </summary>
	public class DefaultTrackableEventHandler : MonoBehaviour,
	ITrackableEventHandler
	{
		/// <summary>
		/// The shared object tagged Container. Only its first child is removed on found, and it is
		/// passed to StayModel on lost.
		/// </summary>
		private GameObject container;
		private GameObject containerChild;
		/// <summary>
		/// The object tagged MonkeySun, which is expected to carry the ControlModelParticle used on
		/// found.
		/// </summary>
		private GameObject monkeySun;
		/// <summary>
		/// Holds the last found name and keeps it after a loss, so OnTrackingLost branches on the
		/// target that was found. It stays null until the first found.
		/// </summary>
		private string trackingName;
		private bool firstStartGame = false;
		/// <summary>
		/// Makes sure ShareObject.initModelScale is captured only on this instance's first dasheng
		/// loss.
		/// </summary>
		private bool isGetStayInitScale = false;
		private static GameObject action1;
		private static GameObject action2;
		private static GameObject action3;
		private static GameObject action4;
		private static GameObject action5;
		private static GameObject appearScreen;


		/// <summary>
		/// Looks up the child Animation on every access instead of caching it.
		/// </summary>
		Animation animation{
			get { return GetComponentInChildren<Animation>();}
		}

		private TrackableBehaviour mTrackableBehaviour;
		
		
		void Start()
		{
			// Unity's bool conversion treats a missing component as false, so without a
			// TrackableBehaviour no callbacks are ever registered.
			mTrackableBehaviour = GetComponent<TrackableBehaviour>();
			if (mTrackableBehaviour)
			{
				mTrackableBehaviour.RegisterTrackableEventHandler(this);
			}
			// These tag lookups need the Container and MonkeySun objects to be active when Start
			// runs.
			container = GameObject.FindGameObjectWithTag("Container");
			monkeySun = GameObject.FindGameObjectWithTag ("MonkeySun");
		}
		
		public void OnTrackableStateChanged(
			TrackableBehaviour.Status previousStatus,
			TrackableBehaviour.Status newStatus)
		{
			// Only these three statuses count as found; a change among them keeps the card found.
			// Every other status is handled as lost for a found card, or on the tracker's first report.
			bool wasFound = previousStatus == TrackableBehaviour.Status.DETECTED ||
			    previousStatus == TrackableBehaviour.Status.TRACKED ||
			    previousStatus == TrackableBehaviour.Status.EXTENDED_TRACKED;
			// For example, NOT_FOUND to TRACKED calls OnTrackingFound, and TRACKED to
			// EXTENDED_TRACKED calls nothing. TRACKED to NOT_FOUND calls OnTrackingLost, and so
			// does UNKNOWN to NOT_FOUND.
			if (newStatus == TrackableBehaviour.Status.DETECTED ||
			    newStatus == TrackableBehaviour.Status.TRACKED ||
			    newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
			{
				if (!wasFound)
					OnTrackingFound();
			}
			else if (wasFound || previousStatus == TrackableBehaviour.Status.UNKNOWN)
			{
				OnTrackingLost();
			}
		}

		/// <summary>
		/// Returns true when Container has at least one child. It also looks up Container by tag
		/// again on every call, so Container must be active, or the method throws.
		/// </summary>
		private bool ContainerChildWhetherEmpty()
		{
			container = GameObject.FindGameObjectWithTag("Container");
			if (container.transform.childCount!=0) {
				return true;
			}
			return false;
		}

		private void OnTrackingFound()
		{
			// Publishes the found target's name for other scripts; OnTrackingLost resets it to
			// empty.
			trackingName=mTrackableBehaviour.TrackableName;
			ShareObject.trackingName=trackingName;
			if(ContainerChildWhetherEmpty())
			{
				// Only the first child is destroyed. Destroy takes effect at the end of the frame,
				// so the child still counts in childCount until then.
				Destroy(container.transform.GetChild(0).gameObject);
			}

			// Passing true also gathers components on inactive children, so their enabled flags
			// are set too.
			Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
			Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

			foreach (Renderer component in rendererComponents)
			{
				component.enabled = true;
			}
			foreach (Collider component in colliderComponents)
			{
				component.enabled = true;
			}

			// Only the dasheng target shows the appear particle and plays the arrival sound; other
			// names just have their content enabled.
			if(trackingName=="dasheng")
			{
				firstStartGame=true;
				// If monkeySun has no ControlModelParticle, this returns null and the next call
				// throws.
				ControlModelParticle controlPar=monkeySun.GetComponent<ControlModelParticle>();
				controlPar.ShowPartical();

				// Reuses an existing MySoundController or adds one. In this handler an added
				// controller stays on the object, so later calls find it.
				if(GetComponent<MySoundController>()!=null)
				{
					MySoundController mySoundController=gameObject.GetComponent<MySoundController>();
					mySoundController.PlayMonkeyComeSound();
				}else{
					MySoundController mySoundController=gameObject.AddComponent<MySoundController>();
					mySoundController.PlayMonkeyComeSound();
				}
			}

		}
		
		
		private void OnTrackingLost()
		{
			// While no target is tracked, the shared name is empty.
			ShareObject.trackingName=string.Empty;
			// If no controller exists, one is added just to call StopMusic, and it then remains on
			// the object.
			if(GetComponent<MySoundController>()!=null)
			{
				MySoundController mySoundController=gameObject.GetComponent<MySoundController>();
				mySoundController.StopMusic();
			}else{
				MySoundController mySoundController=gameObject.AddComponent<MySoundController>();
				mySoundController.StopMusic();
			}

			// If lost is reported before any found, trackingName is still null, so this branch is
			// skipped.
			if(trackingName=="dasheng")
			{
				ModelStayScreen modelStayScreen;
				// The ModelStayScreen component exists only for this call. StayModel receives the
				// found name and Container, and the component is destroyed below.
				modelStayScreen = gameObject.AddComponent<ModelStayScreen>();
				modelStayScreen.StayModel (trackingName, container);

				ControlStayModelParticle controlStayModelPar=container.transform.GetChild(0).gameObject.GetComponent<ControlStayModelParticle>()	;

				// Records the x scale of Container's first child on the first loss only.
				// GetChild(0) throws if Container has no child at this point.
				if (isGetStayInitScale==false) {
					ShareObject.initModelScale=container.transform.GetChild(0).transform.localScale.x;
					isGetStayInitScale=true;
				}

				Destroy (modelStayScreen);

			}

			// Reverses OnTrackingFound with the same lookup that includes inactive children,
			// setting every flag to false.
			Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
			Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
			
			foreach (Renderer component in rendererComponents)
			{
				component.enabled = false;
			}
			foreach (Collider component in colliderComponents)
			{
				component.enabled = false;
			}
		}

		/// <summary>
		/// Tag lookups skip inactive objects, so this must run while the action objects and appear
		/// screen are active. It writes static fields that all instances share.
		/// </summary>
		public  void FindParticalTag()
		{
			action1 = GameObject.FindGameObjectWithTag ("action1");
			action2 = GameObject.FindGameObjectWithTag ("action2");
			action3 = GameObject.FindGameObjectWithTag ("action3");
			action4 = GameObject.FindGameObjectWithTag ("action4");
			action5 = GameObject.FindGameObjectWithTag ("action5");
			appearScreen = GameObject.FindGameObjectWithTag ("AppearScreen");
			
		}

		/// <summary>
		/// Shows only the appear screen. It throws if FindParticalTag has not filled every field.
		/// </summary>
		public static void ShowPartical()
		{
			action1.SetActive (false);
			action2.SetActive (false);
			action3.SetActive (false);
			action4.SetActive (false);
			action5.SetActive (false);
			appearScreen.SetActive (true);
		}
		/// <summary>
		/// Null-checked version that hides all six objects, so it can run before FindParticalTag.
		/// </summary>
		public static void HiddenPartical()
		{
			if(action1!=null)
			{
				action1.SetActive (false);
			}
			if(action2!=null)
			{
				action2.SetActive (false);
			}
			if(action3!=null)
			{
				action3.SetActive (false);
			}
			if(action4!=null)
			{
				action4.SetActive (false);
			}
			if(action5!=null)
			{
				action5.SetActive (false);
			}
			if(appearScreen!=null)
			{
				appearScreen.SetActive (false);
			}
		}
		/// <summary>
		/// Values 1 to 5 show that action alone and hide the appear screen; for example, 4 leaves
		/// only action4 active. There is no case for 0, so 0 and any other value change nothing.
		/// </summary>
		public static void ShowCardPartical(int a)
		{
			switch (a) {
			case 1:
				action1.SetActive (true);
				action2.SetActive (false);
				action3.SetActive (false);
				action4.SetActive (false);
				action5.SetActive (false);
				appearScreen.SetActive (false);
				break;
			case 2:
				action1.SetActive (false);
				action2.SetActive (true);
				action3.SetActive (false);
				action4.SetActive (false);
				action5.SetActive (false);
				appearScreen.SetActive (false);
				break;
			case 3:
				action1.SetActive (false);
				action2.SetActive (false);
				action3.SetActive (true);
				action4.SetActive (false);
				action5.SetActive (false);
				appearScreen.SetActive (false);
				break;
			case 4:
				action1.SetActive (false);
				action2.SetActive (false);
				action3.SetActive (false);
				action4.SetActive (true);
				action5.SetActive (false);
				appearScreen.SetActive (false);
				break;
			case 5:
				action1.SetActive (false);
				action2.SetActive (false);
				action3.SetActive (false);
				action4.SetActive (false);
				action5.SetActive (true);
				appearScreen.SetActive (false);
				break;
			}
		}

	}
	/// <summary>
	/// Follows the same flow as the dasheng handler for the DeskMonkey target, using Desk-tagged
	/// particles and ControlDeskMonkeyParticle. Differences are noted where they occur.
	/// </summary>
	public class DeskMonkeyTrackableEventHandler : MonoBehaviour,
	ITrackableEventHandler
	{
		private GameObject container;
		private GameObject containerChild;
		private GameObject monkeySun;
		private string trackingName;
		private bool firstStartGame = false;
		/// <summary>
		/// Makes sure ShareObject.initModelScale is captured only on this instance's first
		/// DeskMonkey loss.
		/// </summary>
		private bool isGetStayInitScale = false;
		private static GameObject action1;
		private static GameObject action2;
		private static GameObject action3;
		private static GameObject action4;
		private static GameObject action5;
		private static GameObject appearScreen;
		
		
		Animation animation{
			get { return GetComponentInChildren<Animation>();}
		}
		
		private TrackableBehaviour mTrackableBehaviour;
		
		
		void Start()
		{
			mTrackableBehaviour = GetComponent<TrackableBehaviour>();
			if (mTrackableBehaviour)
			{
				mTrackableBehaviour.RegisterTrackableEventHandler(this);
			}
			container = GameObject.FindGameObjectWithTag("Container");
			// Here monkeySun is the object tagged DeskMonkey, and it must be active when Start
			// runs.
			monkeySun = GameObject.FindGameObjectWithTag ("DeskMonkey");
		}
		
		public void OnTrackableStateChanged(
			TrackableBehaviour.Status previousStatus,
			TrackableBehaviour.Status newStatus)
		{
			// Uses the same found/lost decision as the dasheng handler.
			bool wasFound = previousStatus == TrackableBehaviour.Status.DETECTED ||
			    previousStatus == TrackableBehaviour.Status.TRACKED ||
			    previousStatus == TrackableBehaviour.Status.EXTENDED_TRACKED;
			if (newStatus == TrackableBehaviour.Status.DETECTED ||
			    newStatus == TrackableBehaviour.Status.TRACKED ||
			    newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
			{
				if (!wasFound)
					OnTrackingFound();
			}
			else if (wasFound || previousStatus == TrackableBehaviour.Status.UNKNOWN)
			{
				OnTrackingLost();
			}
		}
		
		private bool ContainerChildWhetherEmpty()
		{
			// Looks up Container again on every call, so Container must be active.
			container = GameObject.FindGameObjectWithTag("Container");
			if (container.transform.childCount!=0) {
				return true;
			}
			return false;
		}
		
		private void OnTrackingFound()
		{
			trackingName=mTrackableBehaviour.TrackableName;
			ShareObject.trackingName=trackingName;
			if(ContainerChildWhetherEmpty())
			{
				Destroy(container.transform.GetChild(0).gameObject);
			}
			
			Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
			Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
			
			foreach (Renderer component in rendererComponents)
			{
				component.enabled = true;
			}
			foreach (Collider component in colliderComponents)
			{
				component.enabled = true;
			}
			
			// Only the DeskMonkey name runs the particle and sound step.
			if(trackingName=="DeskMonkey")
			{
				firstStartGame=true;
				// If the DeskMonkey object lacks ControlDeskMonkeyParticle, this returns null and
				// the next call throws.
				ControlDeskMonkeyParticle controlPar=monkeySun.GetComponent<ControlDeskMonkeyParticle>();
				controlPar.ShowPartical();
				
				if(GetComponent<MySoundController>()!=null)
				{
					MySoundController mySoundController=gameObject.GetComponent<MySoundController>();
					mySoundController.PlayMonkeyComeSound();
				}else{
					MySoundController mySoundController=gameObject.AddComponent<MySoundController>();
					mySoundController.PlayMonkeyComeSound();
					// Unlike the dasheng handler, a newly added controller is destroyed right
					// after the sound call. Destroy waits until the end of the frame, so
					// PlayMonkeyComeSound has already run.
					Destroy(mySoundController);
				}
			}
			
		}
		
		
		private void OnTrackingLost()
		{
			ShareObject.trackingName=string.Empty;
			if(GetComponent<MySoundController>()!=null)
			{
				MySoundController mySoundController=gameObject.GetComponent<MySoundController>();
				mySoundController.StopMusic();
			}else{
				// A controller added here only to call StopMusic stays on the object, so the next
				// found reuses it.
				MySoundController mySoundController=gameObject.AddComponent<MySoundController>();
				mySoundController.StopMusic();
			}
			
			if(trackingName=="DeskMonkey")
			{
				ModelStayScreen modelStayScreen;

				modelStayScreen = gameObject.AddComponent<ModelStayScreen>();

				// Passes the fixed name DaSheng to StayModel, not the tracked name DeskMonkey.
				modelStayScreen.StayModel ("DaSheng", container);

				if (isGetStayInitScale==false) {
					// GetChild(0) throws if StayModel left Container without a child.
					ShareObject.initModelScale=container.transform.GetChild(0).transform.localScale.x;
					isGetStayInitScale=true;
				}
				
				Destroy (modelStayScreen);
				
			}
			
			// Reverses OnTrackingFound by disabling every renderer and collider, including those
			// on inactive children.
			Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
			Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
			
			foreach (Renderer component in rendererComponents)
			{
				component.enabled = false;
			}
			foreach (Collider component in colliderComponents)
			{
				component.enabled = false;
			}
		}

		
		/// <summary>
		/// Looks up the Desk-prefixed tags and fills this class's own static fields, which are
		/// separate from the dasheng handler's.
		/// </summary>
		public  void FindParticalTag()
		{
			action1 = GameObject.FindGameObjectWithTag ("DeskPartical1");
			action2 = GameObject.FindGameObjectWithTag ("DeskPartical2");
			action3 = GameObject.FindGameObjectWithTag ("DeskPartical3");
			action4 = GameObject.FindGameObjectWithTag ("DeskPartical4");
			action5 = GameObject.FindGameObjectWithTag ("DeskPartical5");
			appearScreen = GameObject.FindGameObjectWithTag ("DeskAppearScreen");
			
		}
		
		public static void ShowPartical()
		{
			action1.SetActive (false);
			action2.SetActive (false);
			action3.SetActive (false);
			action4.SetActive (false);
			action5.SetActive (false);
			appearScreen.SetActive (true);
		}
		/// <summary>
		/// Null-checked, so it can run before FindParticalTag.
		/// </summary>
		public static void HiddenPartical()
		{
			if(action1!=null)
			{
				action1.SetActive (false);
			}
			if(action2!=null)
			{
				action2.SetActive (false);
			}
			if(action3!=null)
			{
				action3.SetActive (false);
			}
			if(action4!=null)
			{
				action4.SetActive (false);
			}
			if(action5!=null)
			{
				action5.SetActive (false);
			}
			if(appearScreen!=null)
			{
				appearScreen.SetActive (false);
			}
		}
		/// <summary>
		/// Same mapping as the dasheng handler: 1 to 5 shows that action alone, and other values
		/// change nothing.
		/// </summary>
		public static void ShowCardPartical(int a)
		{
			switch (a) {
			case 1:
				action1.SetActive (true);
				action2.SetActive (false);
				action3.SetActive (false);
				action4.SetActive (false);
				action5.SetActive (false);
				appearScreen.SetActive (false);
				break;
			case 2:
				action1.SetActive (false);
				action2.SetActive (true);
				action3.SetActive (false);
				action4.SetActive (false);
				action5.SetActive (false);
				appearScreen.SetActive (false);
				break;
			case 3:
				action1.SetActive (false);
				action2.SetActive (false);
				action3.SetActive (true);
				action4.SetActive (false);
				action5.SetActive (false);
				appearScreen.SetActive (false);
				break;
			case 4:
				action1.SetActive (false);
				action2.SetActive (false);
				action3.SetActive (false);
				action4.SetActive (true);
				action5.SetActive (false);
				appearScreen.SetActive (false);
				break;
			case 5:
				action1.SetActive (false);
				action2.SetActive (false);
				action3.SetActive (false);
				action4.SetActive (false);
				action5.SetActive (true);
				appearScreen.SetActive (false);
				break;
			}
		}
		
	}
}
