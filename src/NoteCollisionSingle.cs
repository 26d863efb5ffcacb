/*
 * Handles a note reaching this object's trigger as a miss: it plays a sound, removes the note,
 * counts an error and raises the practice weight of that note in the shared single-player state.
 * The collision and other trigger callbacks are empty.
 */
using MelriTro;
using MelriTro.Single;
using UnityEngine;

public class NoteCollisionSingle : MonoBehaviour {
    private CommonParamsSingle _commonParamsST = CommonParamsSingle.GetInstance();

    void Start() {

    }

    void FixedUpdate() {
    }

    void Update() {

    }

    void OnCollisionExit2D(Collision2D other) {
    }

    void OnCollisionStay2D(Collision2D other) {
    }

    void OnCollisionEnter2D(Collision2D other) {
    }

    void OnTriggerEnter2D(Collider2D other) {
        GetComponent<AudioSource>().Play();
        // Unity destroys objects at the end of the frame, so the name is still readable on the
        // lines below.
        Destroy(other.gameObject);
        _commonParamsST.ErrorNumber += 1;
        // The note name is the part before the first '*', so "C4*12" is matched as "C4".
        string iname = other.gameObject.name.Split('*')[0];
        for (int i = 0; i < _commonParamsST.freeStep.Length; i++) {
            // Only entries with a positive weight are raised, so a weight of 0 stays 0 after a
            // miss.
            if (_commonParamsST.freeStep[i].Equals(iname) &&
                _commonParamsST.freeStepWeight[i] > 0) {
                _commonParamsST.freeStepWeight[i] += 10;
            }
        }

        setAddShow();
    }

    public void setAddShow() {
        _commonParamsST.DestroyNoteLast = "";
        // Clearing the last destroyed note and decrementing the counter are always done together,
        // so callers outside this class get the same bookkeeping.
        _commonParamsST.AddShow--;
    }

    void OnTriggerExit2D(Collider2D other) {
    }

    void OnTriggerStay2D(Collider2D other) {
    }
}
