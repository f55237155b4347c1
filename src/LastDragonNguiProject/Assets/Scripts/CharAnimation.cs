/*
 * Plays frame-by-frame sprite animations on the UI2DSprite of the same object. setAni loads one of
 * five frame sets with its frame rate, and Update steps one frame each time more than 1/framerate
 * seconds have built up. Looping sets wrap to frame 0. Non-looping sets stay on their last frame
 * and call OnAniFinishedCallback once, then clear it, so a caller must set it again for each
 * one-shot animation.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharAnimation : MonoBehaviour
{
	public delegate void OnAniFinished();
	
	public Sprite[] idle_frames;
	public Sprite[] move_frames;
	public Sprite[] attack_frames;
	public Sprite[] attacked_frames;
	public Sprite[] die_frames;
    public OnAniFinished OnAniFinishedCallback;

	public int framerate = 10;
	public int idle_framerate= 10;
	public int move_framerate = 10;
	public int attack_framerate = 10;
	public int attacked_framerate = 10;
	public int die_framerate = 10;

	List<Sprite> frames = new List<Sprite>();
	protected bool loop = true;
	private UI2DSprite mNguiSprite;
	public int mIndex = 0;
	private float mDelta = 0f;
	private float rate;
	private ANI_TYPE ani_type;
	
	private void Awake()
	{
		mNguiSprite = GetComponent<UI2DSprite>();
		rate = 1f / framerate;
	}
	
	void Update ()
	{
		if (frames.Count > 0 && Application.isPlaying && framerate > 0f)
		{
			mDelta += Time.deltaTime;
			
			// At most one frame advances per Update, and mDelta is zeroed rather than reduced by
			// rate, so leftover time is dropped.
			if (rate < mDelta)
			{
				mDelta = 0f;
				mIndex++;
					
				// For a non-looping set, mIndex keeps rising past the last index on later ticks,
				// and the check below leaves the last frame on screen.
				if (mIndex >= frames.Count)
				{
					if(loop)
					{
						mIndex = 0;
					}
					else
					{
						if(OnAniFinishedCallback != null) {
                            OnAniFinishedCallback();
                            OnAniFinishedCallback = null;
						}
					}
				}
				
				if (mIndex < frames.Count)
				{
					mNguiSprite.sprite2D = frames[mIndex];
                    mNguiSprite.MakePixelPerfect();
				}
			}
		}
	}

	public void setAni(ANI_TYPE type){
		// This lookup lets setAni work even when it is called before Awake has run.
		if(mNguiSprite == null) {
			mNguiSprite = GetComponent<UI2DSprite>();
			rate = 1f / framerate;
		}
		// A repeated call with the current type does nothing, so the running animation is not
		// restarted.
		if(ani_type != type){
			mIndex = 0;
			frames.Clear();
			
			switch (type) {
				case ANI_TYPE.IDLE:
					for(int i=0; i<idle_frames.Length; i++) frames.Add(idle_frames[i]);
					loop = true;
					framerate = idle_framerate;
					break;
					
				case ANI_TYPE.MOVE:
					for(int i=0; i<move_frames.Length; i++) frames.Add(move_frames[i]);
					loop = true;
					framerate = move_framerate;
					break;
					
				case ANI_TYPE.ATTACK:
					for(int i=0; i<attack_frames.Length; i++) frames.Add(attack_frames[i]);
					loop = false;
					framerate = attack_framerate;
					break;
					
				case ANI_TYPE.ATTACKED:
					for(int i=0; i<attacked_frames.Length; i++) frames.Add(attacked_frames[i]);
					loop = false;
					framerate = attacked_framerate;
					break;
				
				case ANI_TYPE.DIE:
					for(int i=0; i<die_frames.Length; i++) frames.Add(die_frames[i]);
					loop = false;
					framerate = die_framerate;
					break;
			}
			rate = 1f / framerate;
			ani_type = type;
			// The first frame is shown at once instead of on the next Update tick; an empty set
			// leaves the old sprite in place.
			if (mIndex < frames.Count)
			{
				mNguiSprite.sprite2D = frames[mIndex];
				mNguiSprite.MakePixelPerfect();
			}

		}
	}
}
