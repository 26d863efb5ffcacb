/*
 * Holds single-note practice state in one lazily created instance, so every caller shares the same
 * counters. It also holds fixed tables for levels, combo scores and key names. resetFreeStepWeight
 * must run for a level before its weights, play time or star thresholds are read; until then the
 * weights are all zero and those values are 0.
 */
using System.Collections.Generic;

namespace MelriTro.Single
{
    /// <summary>
    /// 单音练习的共享状态与关卡规则（单例）
    /// </summary>
    public class CommonParamsSingle
    {
        /// <summary>
        /// Created on the first GetInstance call and kept from then on, so its values carry over
        /// between scenes.
        /// </summary>
        private static CommonParamsSingle instance;

        public static CommonParamsSingle GetInstance()
        {
            if (instance == null)
            {
                instance = new CommonParamsSingle();
            }
            return instance;
        }

        public int RightNumber; //正确音符数
        public int ErrorNumber; //错误音符数
        public int ComboNumber; //最大连击
        public int ErrorComboNumber; //连续错误次数
        public int LevelFinalScore; //关卡得分
        public bool IsPause; //暂停
        public string HasPitch; //屏幕键盘按下的音名
        public int AddShow; //场上音符数
        public string DestroyNoteLast = ""; //最后打爆的音符
        public float NoteBegin; //当前音符出现时间
        public bool IsShowKBToast; //按键提示中
        public int ToastShakeTimes = 3;
        public float Increase; //进度条
        public int SingleAudioSourceStatic = 1; //1屏幕键盘 2真钢琴
        public int LevelPlayTime; //当前关卡时长（秒）
        public int StarNumber1; //当前关卡三颗星所需正确数
        public int StarNumber2;
        public int StarNumber3;
        public int RightNumberWeight = 10; //每个正确音符的分数倍数

        /// <summary>
        /// 每关新增一个音符；八度不大于3的画在下方谱表
        /// </summary>
        public string[] freeStep = { "C4", "D4", "E4", "F4", "G4", "A4", "B4", "C5", "B3", "A3", "G3", "F3", "F#4", "B$3" };

        /// <summary>
        /// Parallel to freeStep: weight i belongs to freeStep[i], so both arrays have 14 entries.
        /// </summary>
        public int[] freeStepWeight = new int[14];

        /// <summary>
        /// 关卡，时长（秒），一星、二星、三星所需正确数（严格递增）
        /// </summary>
        public int[,] singleSceneLevelPlayRule = {
            {1, 60, 10, 20, 30},
            {2, 60, 10, 20, 30},
            {3, 60, 12, 24, 36},
            {4, 60, 12, 24, 36},
            {5, 60, 15, 30, 45},
            {6, 60, 15, 30, 45},
            {7, 90, 20, 40, 60},
            {8, 90, 20, 40, 60},
            {9, 90, 20, 40, 60},
            {10, 90, 25, 50, 75},
            {11, 90, 25, 50, 75},
            {12, 90, 25, 50, 75},
            {13, 120, 30, 60, 90},
            {14, 120, 30, 60, 90}
        };

        /// <summary>
        /// 连击数小于该值时每个音符得分（按升序，最后一行不可达）
        /// </summary>
        public int[,] singleSceneComboScoreRule = {
            {5, 1},
            {10, 2},
            {20, 3},
            {30, 4},
            {50, 5},
            {80, 6},
            {120, 8},
            {int.MaxValue, 10}
        };

        /// <summary>
        /// A key's index here is the scale degree KBInit7 uses to choose a display name; each black
        /// key name is a white name plus #.
        /// </summary>
        public string[] WhiteKBNames = { "C", "D", "E", "F", "G", "A", "B" };

        public string[] BlackKBNames = { "C#", "D#", "F#", "G#", "A#" };

        /// <summary>
        /// 关卡 -> "歌名*/文件.xml"
        /// </summary>
        public Dictionary<string, string> singleSongList = new Dictionary<string, string>() {
            {"1", "小星星*/Song1.xml"}
        };

        /// <summary>
        /// 本关及之前各关的音符权重相同，其余为0；并读取本关时长和星级
        /// </summary>
        public void resetFreeStepWeight(int level)
        {
            // Level 3 gives weight 10 to C4, D4 and E4 and weight 0 to the other eleven notes.
            for (int i = 0; i < freeStepWeight.Length; i++)
            {
                freeStepWeight[i] = i < level ? 10 : 0;
            }
            // level is 1-based; 0, or anything above the 14 table rows, indexes outside the table
            // and throws IndexOutOfRangeException.
            LevelPlayTime = singleSceneLevelPlayRule[level - 1, 1];
            StarNumber1 = singleSceneLevelPlayRule[level - 1, 2];
            StarNumber2 = singleSceneLevelPlayRule[level - 1, 3];
            StarNumber3 = singleSceneLevelPlayRule[level - 1, 4];
        }
    }
}
