/*
 * Drives one combatant that repeatedly throws a pooled weapon sprite at a random living enemy and
 * takes damage when a weapon lands on it. Start copies the inspector array into a mutable list,
 * records the rest position, builds two weapons and one explosion under the scene's effect layer,
 * and schedules DoAttack, which then reschedules itself. A landing weapon calls OnAttacked on its
 * target. A killing hit marks the target dead and has each of its enemies prune dead entries, and
 * any list that empties ends the fight through GameScene.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class CharStatus : MonoBehaviour {
	public GameScene gameScene;

	public HealthBar hpbar;
	public UI2DSprite charImage;
	public float MaxHealth = 2;
	public float curHealth = 3;
	public float attack_power = 0.1f;

	public float attack_delay = 2f;
	public bool dead = false;
	public bool devil = false;

	public CharStatus[] ememys;
	public List<CharStatus> enemyList = new List<CharStatus>();

	private List<GameObject> explosionList = new List<GameObject>();
	private List<GameObject> weaponList = new List<GameObject>();

	/// <summary>
	/// Rest position captured in Start; weapons launch from here and the knockback tween returns
	/// here.
	/// </summary>
	private Vector3 strarPos;
	
	// Use this for initialization
	public void Start () {
		// Overwrites the field's initial curHealth, so MaxHealth alone sets starting health.
		curHealth = MaxHealth;
		for(int i=0; i<ememys.Length; i++){
			enemyList.Add(ememys[i]);
		}
		strarPos = transform.localPosition;

		// The first throw comes at half the delay; each DoAttack then reschedules itself at the
		// full delay.
		Invoke("DoAttack", attack_delay * 0.5f);
		
		// Two weapons are pooled, so at most two throws can be in flight at once.
		for(int i = 0; i < 2; i++)
		{
			GameObject weapon = (GameObject) Object.Instantiate(Resources.Load("Prefabs/weapon"));
			weapon.name = "weapon";
			weapon.transform.parent = gameScene.EffectLayer;
			weapon.transform.localScale = Vector3.one;
			weapon.SetActive(false);
			weaponList.Add(weapon);
		}
		GameObject explosion = (GameObject) Object.Instantiate(Resources.Load("Prefabs/explosion"));
		explosion.transform.parent = gameScene.EffectLayer;
		explosion.transform.localScale = Vector3.one;
		explosion.SetActive(false);
		explosionList.Add(explosion);
	}

	//죽을때
	void setGray(UI2DSprite sprite)
	{
		// Sets _EffectAmount to 1 on the widget's material each time it renders; used on death.
		sprite.GetComponent<UIWidget>().onRender = delegate(Material mat) {
			mat.SetFloat("_EffectAmount", 1.0f);
		};
	}
	
	public void OnAttacked (float damage) {
		if(this.dead) return;
		if(enemyList.Count == 0) return;
		if (gameScene.fightOver) return;

		// Stops any running knockback, so every hit restarts from strarPos instead of stacking
		// offsets.
		HOTween.Kill(transform);
		Vector3[] targetPos = new Vector3[2];
		targetPos [0] = targetPos [1] = strarPos;
		// Knockback moves 16 units left for a devil and right otherwise, then bounces back.
		if(devil){
			targetPos[0].x -= 16f;
		}
		else{
			targetPos[0].x += 16f;
		}
		Sequence attackSequence = new Sequence(new SequenceParms());
		attackSequence.Append(HOTween.To(transform, 0.06f, new TweenParms().Prop("localPosition", targetPos[0]).Ease(EaseType.EaseOutCubic)));
		attackSequence.Append(HOTween.To(transform, 0.1f, new TweenParms().Prop("localPosition", targetPos[1]).Ease(EaseType.EaseOutBounce)));
		attackSequence.Play();

		charImage.color = Color.red;
		HOTween.To (charImage, 0.5f, new TweenParms().Prop("color", Color.white).Ease(EaseType.EaseInCubic));

		// With MaxHealth 2 and attack_power 0.1, one hit leaves 1.9, so the bar shows 0.95, and it
		// takes 20 hits to die.
		curHealth = curHealth - damage;
		
		if(curHealth > 0.0f)
		{
			GameManager.Instance.Effect_sound(Resources.Load("Sounds/attacked", typeof(AudioClip)) as AudioClip);
			hpbar.fillAmount = curHealth / MaxHealth;
		}
		else
		{
			dead = true;
			// Each enemy removes this dead character from its own list and may end the fight.
			for(int i=0; i<enemyList.Count; i++){
				enemyList[i].updateEnemyList();
			}
			hpbar.fillAmount = 0f;
			setGray(charImage);
			hpbar.gameObject.SetActive(false);
		}
	}

	public void updateEnemyList(){
		// Iterates a copy because Remove would otherwise shift indices mid-loop.
		List<CharStatus> tempList = new List<CharStatus>(this.enemyList);
		for(int i=0; i<tempList.Count; i++){
			if(tempList[i].dead){
				this.enemyList.Remove(tempList[i]);
			}
		}
		if(this.enemyList.Count == 0){
			gameScene.FightOver();
		}
	}

	//공격할 때
	public void DoAttack(){
		if(this.dead) return;
		if(enemyList.Count == 0) return;
		if (gameScene.fightOver) return;

		GameManager.Instance.Effect_sound(Resources.Load("Sounds/attack", typeof(AudioClip)) as AudioClip);
		CharStatus enemy = enemyList[Random.Range(0, enemyList.Count)];
		GameObject weapon = weaponList.Find(obj => !obj.activeInHierarchy);
		// If both weapons are busy, this throw is skipped but the next one is still scheduled.
		if (weapon == null) { Invoke("DoAttack", this.attack_delay); return; }

		weapon.SetActive (true);
		weapon.transform.localPosition = strarPos;

		UI2DSprite Image = weapon.GetComponentInChildren<UI2DSprite>();
		Image.alpha = 1;
		Image.sprite2D = gameScene.weaponImages[Random.Range(0, gameScene.weaponImages.Length)];
		Image.MakePixelPerfect();

		Rotator rotateScript = Image.GetComponent<Rotator> ();
		rotateScript.speed = Random.Range (1000, 1500);
		
		Vector3[] targetPos = new Vector3[2];
		targetPos[1] = enemy.transform.localPosition;
		// The arc's apex is the midpoint raised 150 units, and each half takes 0.5s, so the weapon
		// lands after 1s.
		targetPos[0] = (strarPos + enemy.transform.localPosition) / 2;
		targetPos[0].y += 150;

		Sequence jumpSeq = new Sequence(new SequenceParms());
		jumpSeq.Append(HOTween.To(weapon.transform, 0.5f, new TweenParms().Prop("localPosition", targetPos[0]).Ease(EaseType.Linear)));
		jumpSeq.Append(HOTween.To(weapon.transform, 0.5f, new TweenParms().Prop("localPosition", targetPos[1]).Ease(EaseType.Linear).OnComplete(() => {
			// Rechecked because either side may have died, or the fight ended, during the flight.
			if(this.dead) return;
			if(enemyList.Count == 0) return;
			if (gameScene.fightOver) return;

			enemy.OnAttacked(this.attack_power);
			GameObject explosion = explosionList.Find(obj => !obj.activeInHierarchy);
			// With one explosion pooled, a hit landing while it is still active shows none.
			if (explosion == null) return;
			explosion.transform.localPosition = enemy.transform.localPosition;
			explosion.SetActive (true);
		})));
		jumpSeq.Play();
		
		// Fades out over 0.2s after a 1s delay, then resets alpha and frees the weapon for reuse.
		HOTween.To(Image, 0.2f, new TweenParms().Prop("alpha", 0).Delay(1).OnComplete(() => {
			Image.alpha = 1;
			weapon.SetActive(false);
		}));
		
		Invoke("DoAttack", this.attack_delay);
	}
}
