// CharAnimation 의 애니메이션 종류. 새 CharAnimation 은 NONE 이라 첫 setAni 가 늘 적용된다.
public enum ANI_TYPE {
	NONE,
	IDLE,
	MOVE,
	ATTACK,
	ATTACKED,
	DIE
}
