using UnityEngine;

public class AutoScaleUV : MonoBehaviour {

    private int _uvXScale;
    private int _uvYScale;

	// Use this for initialization
	void Start () {

    }

    public void Init(int uvXScale, int uvYScale) {
        _uvXScale = uvXScale;
        _uvYScale = uvYScale;
    }
	
	// Update is called once per frame
	void Update () {
        // The texture repeats in step with the x and z scale, so stretched objects keep the same
        // texel size; it stays at zero scale until Init is called.
        renderer.material.mainTextureScale = new Vector2(transform.localScale.x * _uvXScale, transform.localScale.z * _uvYScale);
    }
}
