/*
 * Camera image effect that blurs the frame by redrawing it several times as a grid of quads whose
 * texture coordinates are pulled toward the screen centre, more strongly near the edges.
 * OnRenderImage copies the source into one temporary buffer and ping-pongs between two buffers,
 * and each step calls BlurIteration, which binds the previous result to the zoom material and
 * draws the distorted grid through DrawGrid and Set4TexCoords. The zoom material is built lazily
 * from the assigned shader, and Start turns the effect off when image effects or either shader are
 * unsupported.
 */
using UnityEngine;

[ExecuteInEditMode()]
[AddComponentMenu("Image Effects/Edge Blur")]
[RequireComponent (typeof (Camera))]
public class EdgeBlurEffect : MonoBehaviour {

	public float blurDistance;
	private Material m_ZoomMaterial = null;

	public int zoomIterations = 4;
	public int quality = 2;
	public int blurIterations = 3;
	public float blurSpread = 0.6f;
	
	private static string blurMatString = "Shader \"BlurConeTap\" {\n\t\tSubShader {\n\t\t\tPass {\n\t\t\t\tZTest Always Cull Off ZWrite Off Fog { Mode Off }\n\t\t\t\tSetTexture [__RenderTex] {constantColor (0,0,0,0.25) combine texture * constant alpha}\n\t\t\t\tSetTexture [__RenderTex] {constantColor (0,0,0,0.25) combine texture * constant + previous}\n\t\t\t\tSetTexture [__RenderTex] {constantColor (0,0,0,0.25) combine texture * constant + previous}\n\t\t\t\tSetTexture [__RenderTex] {constantColor (0,0,0,0.25) combine texture * constant + previous}\n\t\t\t}\n\t\t}\n\t\tFallback off\n\t}";
	/// <summary>
	/// Shared by every instance and built on first use from the inline shader source.
	/// </summary>
	private static Material m_BlurMaterial = null;
	
	public Shader shader;
	
	protected void Start () {
		if (!SystemInfo.supportsImageEffects) {
			enabled = false;
			return;
		}
		
		if (!shader.isSupported) {
			enabled = false;
		}

		if (!blurMaterial.shader.isSupported) {
			enabled = false;
		}
	}

	protected Material zoomMaterial {
		get {
			if (m_ZoomMaterial == null) {
				m_ZoomMaterial = new Material(shader);
				m_ZoomMaterial.hideFlags = HideFlags.HideAndDontSave;
			}
			return m_ZoomMaterial;
		}
	}	

	protected static Material blurMaterial {
		get {
			if (m_BlurMaterial == null) {
				m_BlurMaterial = new Material(blurMatString);
				m_BlurMaterial.hideFlags = HideFlags.HideAndDontSave;
				m_BlurMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
			}
			return m_BlurMaterial;
		}
	}
	
	protected void OnDisable () {
		if( m_BlurMaterial ) {
			DestroyImmediate (m_BlurMaterial);
		}		
		
		if( m_ZoomMaterial ) {
			DestroyImmediate (m_ZoomMaterial);
		}
	}
	
	// Performs one iteration of the blur filter.
	private void BlurIteration (RenderTexture source, RenderTexture dest, int iteration) {
		RenderTexture.active = dest;
		
		zoomMaterial.SetTexture("_MainTex", source);
		zoomMaterial.SetColor("_Color1", new Color(1, 1, 1, 0.5f));
		zoomMaterial.SetColor("_Color2", new Color(1, 1, 1, 0.25f));
		zoomMaterial.SetColor("_Color3", new Color(1, 1, 1, 0.125f));
		zoomMaterial.SetColor("_Color4", new Color(1, 1, 1, 0.125f));
		
		
		// Every pass of the zoom shader redraws the same grid, so the shader's own passes decide
		// how the four distorted samples combine.
		for ( int i = 0 ; i < zoomMaterial.passCount ; i++ ) {
			
			zoomMaterial.SetPass (i);
			
			DrawGrid (quality, quality, iteration);
		}
	}
	
	// Called by the camera to apply the image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		RenderTexture buffer = RenderTexture.GetTemporary(source.width, source.height, 0);
		RenderTexture buffer2 = RenderTexture.GetTemporary(source.width, source.height, 0);
		
		bool oddEven = true;
		ImageEffects.Blit (source, buffer);
		// LoadOrtho maps 0..1 to the viewport, matching the unit-square grid DrawGrid emits;
		// PushMatrix and PopMatrix restore the caller's matrices afterwards.
		GL.PushMatrix ();
		GL.LoadOrtho ();
		
		for( int i = 0 ; i < zoomIterations ; i++ ) {
			if (oddEven) {
				BlurIteration (buffer, buffer2, i);
			}
			else {
				BlurIteration (buffer2, buffer, i);
			}
			oddEven = !oddEven;
		}
		GL.PopMatrix ();
		
		// Each iteration flips oddEven, so it ends true exactly when the last write went to
		// buffer: four iterations write buffer2, buffer, buffer2, buffer, and with zero iterations
		// the unblurred copy in buffer is shown.
		if (oddEven) {
			ImageEffects.Blit (buffer, destination);
		}
		else {
			ImageEffects.Blit (buffer2, destination);
		}
		
		RenderTexture.ReleaseTemporary (buffer);
		RenderTexture.ReleaseTemporary (buffer2);
	}
	
	// Draws a grid of distorted quads
	void DrawGrid (int xSize, int ySize, int iteration) {
		
		GL.Begin (GL.QUADS);
		
		// quality sets a quality by quality grid over the unit square; with 2, each quad covers
		// half the width and half the height.
		float sx = 1.0f/xSize;
		float sy = 1.0f/ySize;
		
		for( int i = 0 ; i < xSize ; i++ ) {
			for( int j = 0 ; j < ySize ; j++ ) {
				Set4TexCoords((j+0)*sx, (i+0)*sy,iteration);
				GL.Vertex3((j+0)*sx, (i+0)*sy, iteration*0.01f);
				
				Set4TexCoords((j+1)*sx, (i+0)*sy,iteration);
				GL.Vertex3((j+1)*sx, (i+0)*sy, iteration*0.01f);
				
				Set4TexCoords((j+1)*sx, (i+1)*sy,iteration);
				GL.Vertex3((j+1)*sx, (i+1)*sy, iteration*0.01f);
				
				Set4TexCoords((j+0)*sx, (i+1)*sy,iteration);
				GL.Vertex3((j+0)*sx, (i+1)*sy, iteration*0.01f);
				
			}
		}		
		
		GL.End();		
	}
	
	void Set4TexCoords(float x, float y,int iteration) {
		// Texture units 0 to 3 get the coordinate distorted for iteration, iteration+1,
		// iteration+2 and iteration+3, so each later unit is pulled further inward.
		GL.MultiTexCoord2(0, DistortY(x,iteration+0), DistortY(y,iteration+0));
		GL.MultiTexCoord2(1, DistortY(x,iteration+1), DistortY(y,iteration+1));
		GL.MultiTexCoord2(2, DistortY(x,iteration+2), DistortY(y,iteration+2));
		GL.MultiTexCoord2(3, DistortY(x,iteration+3), DistortY(y,iteration+3));
	}
	
	public float DistortX(float x, int iteration) {
		float d = x-0.5f;
		return x + Mathf.Lerp(x, 0.5f, d / (iteration)) * blurDistance;
	}
	
	public float DistortY(float x,int iteration) {
		// The pull toward 0.5 grows with the squared distance from the centre, capped at 0.2: for
		// x=0, iteration 2 and blurDistance 0.5 the factor is 0.5*2*0.2=0.2, giving 0.1, while
		// x=0.5 never moves.
		return Mathf.Lerp(x, 0.5f, blurDistance * iteration * Mathf.Clamp((x-0.5f)*(x-0.5f),0,0.2f));
	}
}
