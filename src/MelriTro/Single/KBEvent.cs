/*
 * Plays a note sound when its button is clicked: it stores pitchString in the shared HasPitch
 * field, scans the children of the Paragraph1 object for one whose name matches the pitch, and
 * loads that clip from Resources, falling back to a miss sound.
 */
using MelriTro.Score;
using UnityEngine;
using UnityEngine.UI;

namespace MelriTro.Single
{
    public class KBEvent : MonoBehaviour
    {
        public string pitchString;

        AudioSource audioSource;

        void Start()
        {
            audioSource = GetComponent<AudioSource>();
            GetComponent<Button>().onClick.AddListener(pointerDown);
        }

        void pointerDown()
        {
            CommonParamsSingle.GetInstance().HasPitch = pitchString;
            GameObject paragraph = GameObject.Find("Paragraph1");

            if (!paragraph)
            {
                return;
            }

            var paragraphChildren = paragraph.transform;
            var noClip = true;
            var pickAudioName = "";
            // The scan does not stop at a match, so the last matching child decides the clip.
            for (int i = 0; i < paragraphChildren.childCount; i++)
            {
                var item = paragraphChildren.GetChild(i);
                // Digits are stripped only for matching, and the split below uses the full name,
                // so a child named C4*D4 matches pitch C through C*D and loads Audio/88/C4.
                var pitchName = System.Text.RegularExpressions.Regex.Replace(item.name, @"\d", "");
                if (pitchName.IndexOf(pitchString + "*") > -1)
                {
                    var nameArr = item.name.Split('*');
                    foreach (var t in nameArr)
                    {
                        if (t.IndexOf('$') <= -1 &&
                            t.IndexOf("B#") <= -1 &&
                            t.IndexOf("E#") <= -1 &&
                            t.IndexOf("C#8") <= -1)
                        {
                            pickAudioName = "Audio/88/" + t;
                            noClip = false;
                            break;
                        }
                    }
                }
            }

            // No clip was picked, so the miss sound plays.
            if (noClip)
            {
                pickAudioName = "Audio/single-miss";
            }
            var audioClip = Resources.Load(pickAudioName) as AudioClip;
            audioSource.clip = audioClip;
            audioSource.Play();
        }
    }
}
