using UnityEngine;

public class CrystalAlpha : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Keeps the material's colour and sets alpha to 0.5, which shows as translucent only if
        // the shader supports transparency.
        renderer.material.color = new Color(renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, 0.5f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
