/*
 * Runs a cooldown button. A click on a full progress bar empties the bar, sends `message` to
 * `target`, and tweens the fill back to 1 over `cooltime` with HOTween. When the refill finishes,
 * it restores the dimmed alphas, sends `coolDone` and can play a ready sound. `setDisable` blocks
 * input through the child collider and dims the visuals. Press and drag handlers tint the label.
 * Component references are looked up again lazily in `setDisable`, so it works even if called
 * before `Awake`.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CoolingBtn : MonoBehaviour {

		public string message = string.Empty;

		public string coolDone = string.Empty;

		public GameObject target;
	
		public float cooltime = 10f;

		public UI2DSprite progress;

		public UI2DSprite cover;

	    public bool ChangeTextColor = true;

	    public bool ChangeProgressColor = true;

		public Color changedColor = new Color(0.85882354f,0.2f,0.06666667f,1f);

	    public AudioClip btn_sound;

	    public string soundfile;

	    public bool Disabled = false;

		public bool soundOn = true;

		#region private
		private BoxCollider boxcollider;

		private float duration = 0f;

		public UILabel label;

		public Dictionary<string, long> cost;

		public bool weaponButton;

		public bool readySound;

    	#endregion
		void Awake () {
			boxcollider = transform.GetComponentInChildren<BoxCollider>();

			label = transform.GetComponentInChildren<UILabel>();

			progress = transform.Find("progress").GetComponent<UI2DSprite>();

			if (transform.Find ("cover") != null) {
				cover = transform.Find ("cover").GetComponent<UI2DSprite> ();
			}
			// The clip is loaded from a Resources "Sounds" folder; with no name, `OnClick` falls
			// back to the default button sound.
			if (soundfile.Length > 0) {
				btn_sound = Resources.Load ("Sounds/" + soundfile, typeof(AudioClip)) as AudioClip;
			}
		}
	
		public void setDisable(bool _disble){
			Disabled = _disble;
			if(boxcollider == null) boxcollider = transform.GetComponentInChildren<BoxCollider>();

			boxcollider.enabled = !_disble;

			if (label == null) {
				label = transform.GetComponentInChildren<UILabel>();
			}
			if (progress == null) {
				progress = transform.Find("progress").GetComponent<UI2DSprite>();
			}
			if (cover == null && transform.Find ("cover") != null) {
				cover = transform.Find ("cover").GetComponent<UI2DSprite> ();
			}


			// Re-enabling restores full alpha only when the bar is full; mid-cooldown it stays
			// dimmed until `OnFinished`.
			if (cover != null) {
				if (Disabled) {
					label.alpha = progress.alpha = cover.alpha = 0.3f;
				} else if (progress.fillAmount == 1f) {
					label.alpha = progress.alpha = cover.alpha = 1f;
				}
			} else {
				if (Disabled) {
					label.alpha = progress.alpha = 0.3f;
				} else if (progress.fillAmount == 1f) {
					label.alpha = progress.alpha = 1f;
				}
			}		
		}

		public void OnDrag(Vector2 delta)
		{
			Ray ray =  UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
			RaycastHit hit;
			// The ray checks up to 10 units; if the touch no longer hits this button, the label
			// tint is reset.
			if (Physics.Raycast(ray, out hit,10f) && hit.collider.gameObject.Equals(this.gameObject))
			{ 

			}else{
				OnDragOut();
			}
		}

		private void OnDragOut()
		{
			if (Disabled == false && ChangeTextColor) {
				label.color = Color.white;
			}
		}
	
		public void OnPress(bool isPressed)
		{
			if (Disabled == false && progress.fillAmount >= 1f) {
				if (isPressed) {
		            if(ChangeTextColor)label.color = changedColor;			
				} else {

					// `Invoke` runs on scaled time and would never fire while paused, so the tint
					// is reset at once.
					if(Time.timeScale >0f)
						Invoke("OnDragOut", duration - 0.1f);
					else 
						OnDragOut();
				}
			}
		}


		public void OnClick()
		{
			if (Disabled) {
				return;
			}
			if (progress.fillAmount >= 1f) {
				// `WaitForSeconds` also stalls when time is frozen, so a paused game gets the
				// message directly and starts no cooldown tween.
				if (Time.timeScale > 0f) {
					StartCoroutine (sendEvent(duration));
				} else {
					target.SendMessage (message, transform.gameObject, SendMessageOptions.RequireReceiver);
				}

				if (soundOn) {
					if (btn_sound != null) {
						GameManager.Instance.Effect_sound (btn_sound);
					} else {
						GameManager.Instance.Btn_sound ();
					}
				}
			}
		}

		/// <summary>
		/// Tween time covers only the missing part: cooltime 10 with fillAmount 0.4 refills in 10 -
		/// 4 = 6 seconds.
		/// </summary>
		public void coolDown(float fillAmount = 0f) {

			if (cover != null) {
				cover.alpha = 0.5f;
			}
			progress.fillAmount = fillAmount;

			if (ChangeTextColor) {
				label.color = Color.white;
				label.alpha = 0.3f;
			}

			Holoville.HOTween.TweenParms parms = new Holoville.HOTween.TweenParms().Prop("fillAmount", 1f).OnComplete(OnFinished);
			Holoville.HOTween.HOTween.To(progress, cooltime - cooltime * fillAmount, parms);
		}
	
		/// <summary>
		/// Jumps straight to ready and stops any running refill tween; `coolDone` is not sent here.
		/// </summary>
		public void clearCooldown() {
			if (cover != null) {
				cover.alpha = 1f;
			}
			progress.fillAmount = 1f;
			if(ChangeTextColor)
				label.color = Color.white;

            if(ChangeProgressColor)
                progress.color = changedColor;
			Holoville.HOTween.HOTween.Kill(progress);
		}

		/// <summary>
		/// Empties the bar before sending, so the cooldown starts even when the receiver throws.
		/// </summary>
		private IEnumerator sendEvent(float delayTime) {

			yield return new WaitForSeconds(delayTime);

			if (cover != null) {
				cover.alpha = 0.5f;
			}
			
			progress.fillAmount = 0f;

			if(ChangeTextColor){
				label.color = Color.white;
				label.alpha = 0.3f;
			}

			Holoville.HOTween.TweenParms parms = new Holoville.HOTween.TweenParms().Prop("fillAmount", 1f).OnComplete(OnFinished);
			Holoville.HOTween.HOTween.To(progress, cooltime, parms);

			// The message is skipped if the target is destroyed, the button got disabled during
			// the delay, or no message name is set.
			if (target && Disabled == false && message.Length > 0) {
				target.SendMessage (message, transform.gameObject, SendMessageOptions.RequireReceiver);
			}
		}

		private void OnFinished()
		{

            if(ChangeProgressColor)
                progress.color = changedColor;

			// Alpha follows the current disabled flag, so a button disabled mid-cooldown stays
			// dimmed when ready.
			if (Disabled) {
				label.alpha = progress.alpha = 0.3f;
			} else {
			    label.alpha = progress.alpha = 1f;
			}

			if (cover != null) {
				if (Disabled) {
					cover.alpha = 0.3f;
				} else {
					cover.alpha = 1f;
				}
			}

			if (target && Disabled == false && coolDone.Length > 0) {
				target.SendMessage (coolDone, transform.gameObject, SendMessageOptions.RequireReceiver);
			}

			if (readySound) 
				GameManager.Instance.Btn_sound ();
		}
}
