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
            // HasPitch is recorded even when no paragraph is found.
            CommonParamsSingle.GetInstance().HasPitch = pitchString;
            GameObject paragram = GameObject.Find("Paragraph1");

            if (!paragram)
            {
                return;
            }

            var paragraphChildren = paragram.transform;
            var hasAudio = true;
            var pickAudioName = "";
            // Every child is scanned, so the last matching child decides the clip.
            for (int i = 0; i < paragraphChildren.childCount; i++)
            {
                var item = paragraphChildren.GetChild(i);
                // Digits are stripped so a child matches on pitch name whatever its octave.
                var str = System.Text.RegularExpressions.Regex.Replace(item.name, @"\d", "");
                if (str.IndexOf(pitchString + "*") > -1)
                {
                    // The clip name comes from the unstripped name; the first part without '$',
                    // "B#", "E#" or "C#8" is used.
                    var nameArr = item.name.Split('*');
                    foreach (var t in nameArr)
                    {
                        if (t.IndexOf('$') <= -1 &&
                            t.IndexOf("B#") <= -1 &&
                            t.IndexOf("E#") <= -1 &&
                            t.IndexOf("C#8") <= -1)
                        {
                            pickAudioName = "Audio/88/" + t;
                            hasAudio = false;
                            break;
                        }
                    }
                }
            }

            // hasAudio stays true only when no child matched, so the miss sound plays.
            if (hasAudio)
            {
                pickAudioName = "Audio/single-miss";
            }
            var audioClip = Resources.Load(pickAudioName) as AudioClip;
            audioSource.clip = audioClip;
            audioSource.Play();
        }
    }
}
