/*
 * Shakes the object sideways while enabled. Each frame it jumps between shakeAmount right and
 * shakeAmount left of the local position recorded in Awake, and disabling puts it back there.
 */
using UnityEngine;

namespace MelriTro.Public
{
    /// <summary>
    /// 启用时左右抖动相机，禁用时回到原位
    /// </summary>
    public class ShakeCamera : MonoBehaviour
    {
        public float shakeAmount = 5f;

        private Vector3 originPosition;
        private float side = 1;

        void Awake()
        {
            originPosition = transform.localPosition;
        }

        void Update()
        {
            side = -side;
            transform.localPosition = originPosition + new Vector3(side * shakeAmount, 0, 0);
        }

        void OnDisable()
        {
            transform.localPosition = originPosition;
        }
    }
}
