using UnityEngine;

/// <summary>
/// Only holds prefab references set in the inspector.
/// </summary>
public class PrefabManager : MonoBehaviour
{
    public GameObject healthPotionPrefab;
    public GameObject manaPotionPrefab;
    
	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
