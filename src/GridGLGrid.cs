/*
 * Draws a black line grid on the z = 0 plane with immediate-mode GL after the camera this
 * component is on finishes rendering. Init sets the half-extents, and Start builds the material
 * that OnPostRender binds before it sends any vertices.
 */
using UnityEngine;

public class GridGLGrid : MonoBehaviour {

    private Material _lineMaterial;

    private int _gridWidth;
    private int _gridHeight;

    public void Init(int gridWidth, int gridHeight){
        _gridWidth = gridWidth;
        _gridHeight = gridHeight;
    }

	void Start () {
        CreateLineMaterial();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnPostRender(){
        _lineMaterial.SetPass(0);
        GL.Begin(GL.LINES);
        GL.Color(Color.black);

        // Vertical lines go at every integer x from -width to +width. A width of 2 gives five
        // lines, each running from y = +height to y = -height.
        for (int i = -_gridWidth; i <= _gridWidth; i++){
            GL.Vertex3(i, _gridHeight, 0);
            GL.Vertex3(i, -_gridHeight, 0);
        }

        for(int i = -_gridHeight; i <= _gridHeight; i++){
            GL.Vertex3(_gridWidth, i, 0);
            GL.Vertex3(-_gridWidth, i, 0);
        }
        GL.End();
    }

    private void CreateLineMaterial () {
        // The material is built only once. Its hide flags keep it and its shader out of the
        // hierarchy and out of saved scenes.
        if (!_lineMaterial) {
            _lineMaterial = new Material(
                "Shader \"Lines/Colored Blended\" {" +
                "SubShader { Pass { " +
                "    Blend SrcAlpha OneMinusSrcAlpha " +
                "    ZWrite Off Cull Off Fog { Mode Off } " +
                "    BindChannels {" +
                "     Bind \"vertex\", vertex Bind \"color\", color }" +
                "} } }");
            _lineMaterial.hideFlags = HideFlags.HideAndDontSave;
            _lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
        }
    }
}
