/*
 * Draws a full-screen GUI transition in which an emblem spins and scales at screen centre while a
 * black overlay changes its alpha, then destroys its own object and runs an optional callback.
 * Timing uses real time measured from Awake, so it does not follow Time.timeScale. OnGUI acts only
 * on Repaint events and turns elapsed time into a 0–1 progress, which is reversed when fadeIn is
 * set.
 */
using System.Collections;
using UnityEngine;

public class FaceGrinderTransition : MonoBehaviour {
    public Texture winEmblem;
    public Texture blackness;

    private float startTime;

    public float rotations = 3f;
    public float maxScale = 3f;
    public float fadeExp = 1.5f;
    public bool fadeIn = true;

    public float animationTime = 1.5f;

    public FinishAction finishAction = null;

    /// <summary>
    /// WaitForSeconds follows Time.timeScale, unlike the real-time clock that OnGUI uses.
    /// </summary>
    protected virtual IEnumerator FinishedCoroutine() {
        yield return new WaitForSeconds(animationTime);

        Object.Destroy(gameObject);
    }

    public void Awake() {
        startTime = Time.realtimeSinceStartup;
    }
    private float GetTime() {
        return Time.realtimeSinceStartup - startTime;
    }

    public delegate void FinishAction();

    public void OnGUI() {
        if(Event.current.type != EventType.Repaint) return;

        // Progress is clamped at 1, so the final frame keeps drawing until the object is
        // destroyed.
        float percentDone = Mathf.Min(GetTime() / animationTime, 1);
        // With fadeIn set, progress runs from 1 to 0, so the emblem shrinks and the black fades
        // away.
        DrawTransition(fadeIn ? 1 - percentDone : percentDone);

        // finishAction runs in the same frame as the Destroy request, and Destroy takes effect at
        // the end of that frame.
        if(GetTime() > animationTime) {
            Object.Destroy(gameObject);
            if(finishAction != null) {
                finishAction();
            }
        }
    }
    protected void DrawTransition(float percentDone) {
        float width = winEmblem.width;
        float height = winEmblem.height;
        // With maxScale 3, progress 0.5 gives 4^0.5−1 = 1 and progress 1 gives 3. Progress 0 would
        // give 0, so it is clamped to 0.001.
        var scale = Mathf.Max(Mathf.Pow(maxScale + 1, percentDone) - 1, 0.001f);
        // With rotations 3, a full run turns the emblem 1080 degrees.
        var rotation = percentDone * rotations * 360;

        var loc = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

        GUI.matrix = Matrix4x4.TRS(loc, Quaternion.AngleAxis(rotation, Vector3.forward), Vector3.one * scale);
        GUI.color = Color.white;

        var rect = new Rect(-width / 2, -height / 2, width, height);
        GUI.DrawTexture(rect, winEmblem, ScaleMode.ScaleToFit);

        // restore matrix before drawing the fullscreen blackness
        GUI.matrix = Matrix4x4.identity;
        // Alpha is progress^fadeExp, so 0.5 with fadeExp 1.5 gives about 0.354.
        GUI.color = new Color(0, 0, 0, Mathf.Pow(percentDone, fadeExp));
        var r = new Rect(0, 0, Screen.width, Screen.height);
        GUI.DrawTexture(r, blackness);
    }
}
