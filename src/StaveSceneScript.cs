/*
 * Forces landscape on load, then allows auto-rotation between the two landscape orientations only,
 * keeping portrait disabled for this scene.
 */
using UnityEngine;

public class StaveSceneScript : MonoBehaviour {
    void Awake() {
        Screen.orientation = ScreenOrientation.Landscape;
    }

    void Start() {
        Screen.orientation = ScreenOrientation.AutoRotation;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
    }

    void Update() {
        
    }
}
