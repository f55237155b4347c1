using UnityEngine;

// 체력바: fillAmount 가 bar 스프라이트에 보인다.
public class HealthBar : MonoBehaviour {
	public UI2DSprite bar;

	public float fillAmount {
		get { return bar.fillAmount; }
		set { bar.fillAmount = value; }
	}
}
