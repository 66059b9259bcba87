/*
 * Works like the MonkeySun button controller, but the fallback model is the DeskMonkey-tagged
 * object. That model is animated only while ShareObject.trackingName is DeskMonkey, and its
 * effects come from ControlDeskMonkeyParticle. Playback goes to the first child of Container
 * whenever the container holds any children. The Stop button switches between stopping and
 * replaying the clip that index currently points to.
 */
using UnityEngine;
using Vuforia;

public class DeskMonkeyAnimationController : MonoBehaviour {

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
	/// Baseline container child count, first set in Awake and then reset by every GetStateChange
	/// call.
	/// </summary>
	private int currentContainer = -1;
	private int lastContainer = -1;
	
	
	/// <summary>
	/// The clip at index is the one played or stopped; index + 1 picks the particle action.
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
		monkeySun = GameObject.FindGameObjectWithTag ("DeskMonkey");
		container = GameObject.FindGameObjectWithTag ("Container");
		currentContainer = container.transform.childCount;
		goArray = GameObject.FindGameObjectsWithTag ("Target");
	}
	
	
	/// <summary>
	/// Reading the state also resets the baseline, so the check reports a change only once per
	/// swap.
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
	
	/// <summary>
	/// Only Target objects that have an ImageTargetBehaviour and whose trackable name equals
	/// ShareObject.trackingName are played or paused.
	/// </summary>
	void AllTargetsPlayAnimation(bool state){
		for (int i=0; i< goArray.Length; i++){
			if (goArray[i].GetComponent<ImageTargetBehaviour>() != null){
				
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
		// No swap: advance one clip and wrap at the list length, so 3 becomes 4 and 4 becomes 0.
		// Swap: restart at clip 0.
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
		// A non-empty container takes priority over the desk model, whatever target is being
		// tracked.
		if(container.transform.childCount!=0){
			containerChildMonkey = container.transform.GetChild(0).gameObject;
			containerChildMonkeyAnimation.Play(list[index]);
			ControlStayModelParticle c = containerChildMonkey.GetComponent<ControlStayModelParticle>();
			// Particle actions are 1-based, so index 2 (action3_attack) shows action 3.
			c.ShowParticalByAction(index+1);
			if(GetComponent<MySoundController>() != null){
				MySoundController controller= gameObject.GetComponent<MySoundController>();
				controller.PlayEffectMusic(index);
			}else{
				MySoundController newController = gameObject.AddComponent<MySoundController>();
				newController.PlayEffectMusic(index);
			}
		}else if(ShareObject.trackingName=="DeskMonkey"){
			monkeySunAnimation.Play(list[index]);
			ControlDeskMonkeyParticle c = monkeySun.GetComponent<ControlDeskMonkeyParticle>();
			c.ShowParticalByAction(index+1);
			if(GetComponent<MySoundController>() != null){
				MySoundController controller= gameObject.GetComponent<MySoundController>();
				controller.PlayEffectMusic(index);
			}else{
				MySoundController newController= gameObject.AddComponent<MySoundController>();
				newController.PlayEffectMusic(index);
			}
		}
	}
	
	public void StopAnimationButton(){
		// currentSate starts true, so the first press stops playback and the next press resumes
		// it.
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
		// The flag flips on every press, whichever branch ran.
		currentSate = !currentSate;
	}
	
	
}
