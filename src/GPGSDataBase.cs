using UnityEngine;

/// <summary>
/// Holds the text of the last cloud save or load, which GPGSBtn shows.
/// </summary>
public class GPGSDataBase : MonoBehaviour {
	public string saveData;
}
