using UnityEngine;

// 탭 버튼의 스프라이트.
public class NGUIBtn : MonoBehaviour {
	public UI2DSprite ui2DSprite;
}
