/*
 * Finds the UIManager on Start; its mouse-down handler does nothing.
 */
using UnityEngine;

public class PlaneBehaviour : MonoBehaviour {

	private UIManager _uiManager;
	
	// Use this for initialization
	void Start () {
		_uiManager = GameObject.Find("UIManager").GetComponent<UIManager>();
		
	}
	
	private void OnMouseDown(){
	}
}
