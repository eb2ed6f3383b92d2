using UnityEngine;

public class CrabBall : MonoBehaviour {

	protected float goDownTime = -1.0f;
	
	public static int GetBehaviourID() {
		return -1963095442;
	}

	void OnEnable() {
		goDownTime = TimeManager.Instance.MasterSource.TotalTime + 0.15f;
	}

	// Use this for initialization
	void Awake () {

	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		float totalTime = TimeManager.Instance.MasterSource.TotalTime;

		if (goDownTime > 0.0f && totalTime > goDownTime) {
			float dTime = TimeManager.Instance.MasterSource.DeltaTime;
			transform.position += Vector3.down * dTime * 1.0f;
			
			if (totalTime - goDownTime > 1.5f) {
				gameObject.SetActive(false);
			}
		}
	}
}
