using UnityEngine;

/// <summary>
/// Hides every listed back button on start; the list entries must not be null.
/// </summary>
public class AndroidBackDelete : MonoBehaviour {


	public GameObject[] backButtons;
	// Use this for initialization
	void Start () {
		foreach (GameObject obj in backButtons)
		{
			obj.SetActive(false); 
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
