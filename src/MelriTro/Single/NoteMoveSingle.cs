/*
 * Moves its object down at a user-set speed, holding it still while the shared pause flag is set.
 */
using UnityEngine;
using MelriTro.CacheData;

namespace MelriTro.Single
{
    public class NoteMoveSingle : MonoBehaviour
    {
        private int speed;
        CommonParamsSingle _commonParamsST = CommonParamsSingle.GetInstance();
        void Start()
        {
            setSpeed();
        }
        void FixedUpdate()
        {
            if (_commonParamsST.IsPause)
            {
                return;
            }
            else
            {
                // Speed 10 moves the object 3 units per second.
                transform.Translate(Vector3.down * (speed * 0.3f) * Time.deltaTime);
            }
        }

        public void setSpeed()
        {
            // The speed is read once in Start, so this must be called again for a changed setting
            // to take effect.
            speed = CacheUserParameter.Instance.getSingleSpeed();
        }

    }
}
