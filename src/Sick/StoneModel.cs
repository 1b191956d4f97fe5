/*
 * Keeps the player's stone count as a singleton. Start looks up scene objects by name, and init
 * loads the saved count. Every change made through gain or use is clamped, saved and announced
 * with an "onStoneChange" notification. rareDefeat plays a sound, queues ticker text, awards
 * stones and spawns particles, so it needs Start to have run first. getGameoverStone maps a score
 * level to a stone reward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Tack;

namespace Sick {
    /// <summary>
    /// stone model
    /// singleton
    /// </summary>
    public class StoneModel : SingletonMonoBehaviour<StoneModel> {

        public readonly int MIN_VAL = 0;                //minimum
        public readonly int MAX_VAL = 99999;            //max
        public readonly int MAX_PURCHASE_VAL = 2000;    //max purchase
        public int have_count;                          //現在の所持数

        private CommonClasses common;
        private BlockClasses bc;

        void Awake() {
        }

        /// <summary>
        /// Start this instance.
        /// </summary>
        void Start() {

           this.common = GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();
           this.bc     = GameObject.Find("BlockClasses").transform.GetComponent<BlockClasses>();

        }

        public void init()
        {

           // Restores the count saved by a previous session and tells listeners at once.
           this.have_count = SaveWrapper.getInt( KeyDefine.CURRENT_STONE_COUNT );
           this._stoneNotification();

        }

        /// <summary>
        /// 演出用
        /// </summary>
        /// <returns>The particle.</returns>
        /// <param name="startPos">Start position.</param>
        /// <param name="create_num">Create number.</param>
        /// <param name="wait_time">Wait time.</param>
        public IEnumerator particle(Vector3 startPos, int create_num, float wait_time) {

            // Clamps the spawn count to 1..100; for example, 150 spawns 100 and 0 still spawns 1.
            create_num = Mathf.Min(create_num, 100);
            create_num = Mathf.Max(create_num, 1);

            for (int i = 0; i < create_num; ++i) {

                GameObject.Instantiate(
                    (GameObject)Resources.Load("Prefab/effect/ThunderParticle"),
                    startPos,
                    Quaternion.identity);

                // Each particle waits wait_time before the next, so 5 stones at 0.2 seconds spread
                // over one second.
                yield return new WaitForSeconds(wait_time);

            }

        }

        /// <summary>
        /// 石ゲイン
        /// </summary>
        /// <param name="gain_val">Gain general.</param>
        public void gain(int gain_val) {
            this.attachCurrentStone(gain_val);
        }

        /// <summary>
        /// 石消費
        /// </summary>
        /// <param name="use_val">Use general.</param>
        public void use(int use_val) {
            this.attachCurrentStone(-1 * use_val);
        }

        /// <summary>
        /// Adds a signed change, clamps it to MIN_VAL..MAX_VAL, saves it, then notifies. Holding 3
        /// and using 5 gives -2, which is stored as 0; holding 99990 and gaining 20 stores 99999.
        /// </summary>
        private void attachCurrentStone(int val) {
            int check_stone_num = this.have_count + val;
            check_stone_num = Mathf.Min(check_stone_num, this.MAX_VAL);
            check_stone_num = Mathf.Max(check_stone_num, this.MIN_VAL);	//石は数が足りないと消費されないので足りない分は０に戻す
            this.have_count = check_stone_num;
            SaveWrapper.setInt( KeyDefine.CURRENT_STONE_COUNT , this.have_count );

            this._stoneNotification();
        }

        /// <summary>
        /// Rares the defeat.レア絶後の処理-石配置、発光、テロップ
        /// </summary>
        /// <param name="pos">Position.</param>
        public void rareDefeat(Vector3 pos, int rarity = 0, int value = 0) {

            // Only a rarity and value from 1 to 5 pass both checks; anything else returns before
            // any sound or reward.
            if (rarity <= 0 || value <= 0) { return; }

            if (rarity >= 6 || value >= 6) { return; }

            //演出開始
            this.common.sound.rare();

            string stoneStr = StringManager.Instance.get("WORD_STONE");
            string tickerStr = StringManager.Instance.get("TICKER_RARE_DEFEAT01");
            tickerStr += "\n" + StringManager.Instance.get("TICKER_RARE_DEFEAT02", new string[]{stoneStr, value.ToString()});

            this.common.ticker.add(tickerStr);//テロップ

            this.common.stone.gain(value);

            //石配置演出
            StartCoroutine(this.common.stone.particle(pos, value, 0.2f));

        }

        public int getGameoverStone(int score) {
            int stone = 0;
            // No stones are awarded while the saved unlock level is 0, which is the default when
            // the key is unset.
            if (SaveWrapper.getInt(KeyDefine.THUNDER_UNLOCK_LEVEL, 0) == 0) { return 0; }

            int lv = this.common.score.getScoreLevel(score);
            switch (lv) {
            case 6: stone = 6; break;
            case 5: stone = 5; break;
            case 4: stone = 4; break;
            case 3: stone = 3; break;
            // Levels below 3 pay less than the level number: level 2 gives 1, while level 1 and
            // any unlisted level give 0.
            case 2: stone = 1; break;
            case 1: stone = 0; break;
            }

            return stone;
        }

        void _stoneNotification() {
            NotificationCenter.DefaultCenter.PostNotification(this, "onStoneChange");
        }
    }
}
