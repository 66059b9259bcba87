/*
 * Drives the monkey model's five named clips from two UI buttons. PlayAnimationButton moves a
 * shared clip index and plays that clip on the first child of the Container object, or on the
 * MonkeySun-tagged model when the container is empty; it also shows matching particles and plays
 * an effect sound. StopAnimationButton switches between stopping and replaying the current clip.
 * Both buttons also pause or play the PlayAnimation component on the Target whose trackable name
 * matches ShareObject.trackingName.
 */
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public class AnimationController : MonoBehaviour {

	private int index;
	private bool StateChange;

	private bool isVoiceCall;
	private GameObject monkeySun;
	private GameObject containerChildMonkey;
	private GameObject container;
	private GameObject action1;
	private GameObject action2;
	private GameObject action3;
	private GameObject action4;
	private GameObject action5;
	private GameObject appearScreen;//二维码图标

	private string trackingName;

	private bool currentSate = true;

	private GameObject[] goArray;
	private GameObject AppearScreen;
	/// <summary>
	/// Container child count saved by the last GetStateChange call, or by Awake; it is compared
	/// with the live count to spot a model swap.
	/// </summary>
	private int currentContainer = -1;
	private int lastContainer = -1;
	
	/// <summary>
	/// Positions 0 to 4 map to particle action 1 to 5 and to sound effect index 0 to 4.
	/// </summary>
	private string[] list = new string[]{ "action1_walk", "action2_run", "action3_attack", "action4_outlook" , "action5_jump" };


	Animation monkeySunAnimation
	{
		get {
						return monkeySun.GetComponent<Animation> ();
				}
	}

	Animation containerChildMonkeyAnimation
	{
		get {
			return containerChildMonkey.GetComponent<Animation> ();
		}
	}

	// Use this for initialization
	void Awake () {
		monkeySun = GameObject.FindGameObjectWithTag ("MonkeySun");
		container = GameObject.FindGameObjectWithTag ("Container");
		currentContainer = container.transform.childCount;
		goArray = GameObject.FindGameObjectsWithTag ("Target");
	}


	/// <summary>
	/// Each call replaces the saved count, so a second call with no change in between returns
	/// false; call it only once per button press.
	/// </summary>
	public bool GetStateChange(){
		lastContainer = currentContainer;
		currentContainer = container.transform.childCount;
		if (lastContainer == currentContainer) {
			return false;
		}else{
			return true;
		}
	}
	
	void AllTargetsPlayAnimation(bool state){
		for (int i=0; i< goArray.Length; i++){
			if (goArray[i].GetComponent<ImageTargetBehaviour>() != null){
			
				// Only the target being tracked is touched, and it must carry a PlayAnimation
				// component.
				if(ShareObject.trackingName == (goArray[i].GetComponent<ImageTargetBehaviour>()).TrackableName){
					if(state){
						goArray[i].GetComponent<PlayAnimation>().PlayAnimationOnce();
					}else{
						goArray[i].GetComponent<PlayAnimation>().PauseAnimation();
					}

				}
			}
		}
	}

	public void PlayAnimationButton(){
		AllTargetsPlayAnimation (true);
		// If the container is unchanged, step to the next clip and wrap around: 4 becomes 5, then
		// 0. If it changed, restart at clip 0. Because index starts at 0, the first press with no
		// change plays action2_run.
		if(!GetStateChange())
		{
			if(index<=list.Length-1){
				index++;
			}
			if(index==list.Length){
				index=0;
			}
		}else{
			index=0;
		}
		if(container.transform.childCount!=0){
			// Only the first child is animated, and it must have Animation and
			// ControlStayModelParticle components.
			containerChildMonkey = container.transform.GetChild(0).gameObject;
			containerChildMonkeyAnimation.Play(list[index]);
			ControlStayModelParticle c = containerChildMonkey.GetComponent<ControlStayModelParticle>();
			c.ShowParticalByAction(index+1);
			// The sound controller is added to this object on the first use and reused after that.
			if(GetComponent<MySoundController>() != null){
				MySoundController controller= gameObject.GetComponent<MySoundController>();
				controller.PlayEffectMusic(index);
			}else{
				MySoundController newController = gameObject.AddComponent<MySoundController>();
				newController.PlayEffectMusic(index);
			}
		}else{
			// With an empty container, nothing plays unless the tracked target has this name.
			if(ShareObject.trackingName=="dasheng"){
				monkeySunAnimation.Play(list[index]);
				ControlModelParticle c = monkeySun.GetComponent<ControlModelParticle>();
				c.ShowParticalByAction(index+1);
				if(GetComponent<MySoundController>() != null){
					MySoundController controller= gameObject.GetComponent<MySoundController>();
					controller.PlayEffectMusic(index);
				}else{
					print("old-soundIndex:"+index);
					MySoundController newController = gameObject.AddComponent<MySoundController>();
					newController.PlayEffectMusic(index);
				}
			}
		}
	}
	
	public void StopAnimationButton(){
		// When currentSate is true, the clip is playing: stop it and pause the targets. When it is
		// false, replay list[index] from the start.
		if(currentSate){
			AllTargetsPlayAnimation(false);
			if(container.transform.childCount!=0){
				containerChildMonkey = container.transform.GetChild(0).gameObject;
				containerChildMonkeyAnimation.Stop(list[index]);
			}else{
				monkeySunAnimation.Stop(list[index]);
			}
		}else if(!currentSate){
			AllTargetsPlayAnimation(true);
			if(container.transform.childCount!=0){
				containerChildMonkey = container.transform.GetChild(0).gameObject;
				containerChildMonkeyAnimation.Play(list[index]);
			}else{
				monkeySunAnimation.Play(list[index]);
			}
		}
		currentSate = !currentSate;
	}
	
	
}
