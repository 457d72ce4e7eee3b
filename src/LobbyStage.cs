using UnityEngine;

public class LobbyStage : MonoBehaviour {
	// Use this for initialization
	void Awake () {
	
	}
}
