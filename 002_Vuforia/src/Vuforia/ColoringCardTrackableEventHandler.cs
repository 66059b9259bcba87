/*
 * Reacts to Vuforia tracking changes for the image target on this object. When the card is found,
 * it turns on the child renderers and colliders and removes the first child of the "Container"
 * object. It then records the card name in ShareObject, plays an animation and the card's audio,
 * and shows the voice text. When the card is lost, it clears the tracking state, stops the audio,
 * hides the children and the voice text. Awake caches the voice control before Start registers
 * this handler.
 */
using UnityEngine;
using Vuforia;

namespace Vuforia
{
    /// <summary>
    /// A custom handler that implements the ITrackableEventHandler interface.
    /// </summary>
    public class ColoringCardTrackableEventHandler : MonoBehaviour,
                                                     ITrackableEventHandler
    {
        #region PRIVATE_MEMBER_VARIABLES
        private TrackableBehaviour mTrackableBehaviour;
        private GameObject container;
        private MadeVioceControl madeVioce;
        /// <summary>
        /// Holds the Android activity only inside each using block, which disposes it at the
        /// block's end.
        /// </summary>
        private AndroidJavaObject jo;
        #endregion //PRIVATE_MEMBER_VARIABLES
        #region UNTIY_MONOBEHAVIOUR_METHODS
        void Awake()
        {
            // Both the found and the lost paths call madeVioce. An object tagged "BtnScript"
            // carrying MadeVioceControl must therefore exist when Awake runs.
            madeVioce = GameObject.FindGameObjectWithTag("BtnScript").GetComponent<MadeVioceControl>();
        }

        void Start()
        {
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            // Without a TrackableBehaviour on this object, the handler is never registered and no
            // callbacks arrive.
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }
        }

        #endregion //UNTIY_MONOBEHAVIOUR_METHODS
        #region PUBLIC_METHODS
        /// <summary>
        /// Implementation of the ITrackableEventHandler function called when the
        /// tracking state changes.
        /// </summary>
        public void OnTrackableStateChanged(
            TrackableBehaviour.Status previousStatus,
            TrackableBehaviour.Status newStatus)
        {
            // These three statuses count as found; a change among them keeps the card found. Every
            // other status runs the lost path for a found card, or on the tracker's first report.
            bool wasFound = previousStatus == TrackableBehaviour.Status.DETECTED ||
                previousStatus == TrackableBehaviour.Status.TRACKED ||
                previousStatus == TrackableBehaviour.Status.EXTENDED_TRACKED;
            // Worked cases: NOT_FOUND to TRACKED runs the found path. TRACKED to EXTENDED_TRACKED
            // does nothing. TRACKED to NOT_FOUND runs the lost path.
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
        #endregion //PUBLIC_METHODS
        #region PRIVATE_METHODS
        //判断Game容器里是否有模型
        private  bool ContainerChildWhetherEmpty()
        {
            // This stores the container in the field that OnTrackingFound then uses, so the check
            // must run before the Destroy call there.
            container = GameObject.FindGameObjectWithTag("Container");
            if (container.transform.childCount > 0)
            {

                return true;
            }
            else
            {
             
                return false;
            }
            
        }

        private void OnTrackingFound()
        {
            
            // Passing true includes components on inactive children, so those are switched on as
            // well.
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Enable rendering:
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = true;
            }

            // Enable colliders:
            foreach (Collider component in colliderComponents)
            {
                component.enabled = true;
            }

            //Game容器里有模型时执行
            if (ContainerChildWhetherEmpty())
            {
                // Only the first child is removed. Unity's Destroy takes effect after the current
                // frame, not immediately.
                Destroy(container.transform.GetChild(0).gameObject);
            }
            // Both names are set here. On loss only trackingName is cleared, so trackingLastName
            // still names this card afterwards.
            ShareObject.trackingName = mTrackableBehaviour.TrackableName;
            ShareObject.trackingLastName = mTrackableBehaviour.TrackableName;
            ShareObject.isTracking = true;
            PlayAnimation playAnimation = GetComponent<PlayAnimation>();
            if (playAnimation == null)
            {
                // The component is added when missing, so every found event plays the animation.
                playAnimation = gameObject.AddComponent<PlayAnimation>();
            }
            playAnimation.PlayAnimationOnce();

            ColoringCardSoundControl soundControl = GetComponent<ColoringCardSoundControl>();
            if (soundControl != null)
            {
                soundControl.PlayCurrentCardStartMusic(mTrackableBehaviour.TrackableName);
            }
            // ShareObject.ccsc is assigned even when no sound control is attached, in which case
            // it becomes null.
            ShareObject.ccsc = soundControl;

            //添加卷轴动画
            if(mTrackableBehaviour.TrackableName == "GuShi_JingYeSi"){
                // This runs only for that one target name, and it needs a JuanZhou component among
                // the children.
                gameObject.GetComponentInChildren<JuanZhou>().FoundJuan();
            }

            //显示语音识别文本
            madeVioce.ShowVoiceText();

            //播放对应涂色卡的音频
            if (PlayerPrefs.GetInt(mTrackableBehaviour.TrackableName) == 1)
            {
                // The Java method is called on the Unity player's current activity only when this
                // card's PlayerPrefs flag equals 1.
                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        jo.Call("playPicSoundWithName", mTrackableBehaviour.TrackableName);
                    }
                }
            }

        }


        private void OnTrackingLost()
        {
            
            // The null check covers a name that no found path has set yet.
            if(ShareObject.trackingName != null && ShareObject.trackingName.Contains("paradise_")){
                CancelInvoke("PlayIdleAnimation");
            }
            ShareObject.trackingName = string.Empty;
            ShareObject.trackingLastName = mTrackableBehaviour.TrackableName;
            ShareObject.isTracking = false;
            ColoringCardSoundControl soundControl = GetComponent<ColoringCardSoundControl>();
            if (soundControl != null)
            {
                soundControl.StopCurrentCardStartMusic();
            }
            ShareObject.ccsc = null;
            // Channel 3 is stopped even when no ColoringCardSoundControl is attached.
            SoundManager.instance.StopMusicByChannel(3);
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Disable rendering:
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = false;
            }

            // Disable colliders:
            foreach (Collider component in colliderComponents)
            {
                component.enabled = false;
            }

            //隐藏语音识别文本
            madeVioce.HideVoiceText();
            //停止播放对应涂色卡的音频
            if (PlayerPrefs.GetInt(mTrackableBehaviour.TrackableName) == 1)
            {
                // This uses the same flag as the found path, so StopSound is called only for cards
                // whose flag could have started playPicSoundWithName.
                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        jo.Call("StopSound");
                    }
                }
            }
        }
        #endregion //PRIVATE_METHODS
    }
}
