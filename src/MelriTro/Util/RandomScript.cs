/*
 * Picks an index with a chance proportional to its weight, using one shared System.Random.
 */
namespace MelriTro.Util
{
    public class RandomScript
    {
        private static System.Random random = new System.Random();

        /// <summary>
        /// 按权重随机取下标，权重全为0时返回-1
        /// </summary>
        public static int RandomByWeight(int[] weights)
        {
            int sum = 0;
            foreach (int w in weights)
            {
                sum += w;
            }
            // With weights {10, 10, 0}, r is 0 to 19: 0–9 returns 0, 10–19 returns 1, and index 2
            // is never picked.
            int r = sum > 0 ? random.Next(sum) : 0;
            for (int i = 0; i < weights.Length; i++)
            {
                r -= weights[i];
                if (r < 0)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
