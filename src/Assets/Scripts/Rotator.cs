using UnityEngine;

// z 축으로 초당 speed 도 만큼 돈다.
public class Rotator : MonoBehaviour {
	public float speed;

	void Update () {
		transform.Rotate(0f, 0f, speed * Time.deltaTime);
	}
}
