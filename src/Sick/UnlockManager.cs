/*
 * Handles unlocks of rare panels and of the thunder item: exec routes each type to a handler that
 * acts only when the given level exceeds the level saved under that type's key, saves the new
 * level, and after a 1.5 second wait plays a sound and queues a dialog on the scene's
 * DialogManager.
 */
using UnityEngine;

namespace Sick {
    public class UnlockManager : MonoBehaviour {
        private CommonClasses common;
        private BlockClasses bc;

        public enum TYPE {
            RARE_PANEL,
            THUNDER
        }

        /// <summary>
        /// Carries a dialog's title and message string keys and its sound for _rareDialog; level
        /// and sound default to 1 and Item5A.
        /// </summary>
        public class DialogParams {
            public UnlockManager.TYPE type;
            public string title;
            public string message;
            public int level = 1;
            public string sound = "Item5A";
        }

        private void Awake()
        {
            // Both objects are located by name, so objects named CommonClasses and BlockClasses
            // must exist in the scene when Awake runs; otherwise Find gives null and this line
            // throws.
            this.common = GameObject.Find("CommonClasses").transform.GetComponent<CommonClasses>();
            this.bc = GameObject.Find("BlockClasses").transform.GetComponent<BlockClasses>();
        }

        public void exec(UnlockManager.TYPE type, int unlock_level)
        {
            if (type == TYPE.RARE_PANEL) {
                this._unlockRarePanel(unlock_level);
            } else if (type == TYPE.THUNDER) {
                this._unlockThunder(unlock_level);
            }
        }
        private void _unlockRarePanel(int new_unlock_level) {
            int unlock_level = SaveWrapper.getInt(KeyDefine.RARE_UNLOCK_LEVEL, 0);
            if (new_unlock_level > unlock_level) {
                SaveWrapper.setInt(KeyDefine.RARE_UNLOCK_LEVEL, new_unlock_level);
                // Levels 1 and 2 are saved but show no dialog; from 3 on, the level is shifted
                // down by 2 for the message key, e.g. a new level of 4 is saved as 4 and shows
                // DIALOG_UNLOCK_RARE_MESSAGE02.
                if (new_unlock_level >= 3) {
                    new_unlock_level = new_unlock_level - 2;
                    UnlockManager.DialogParams data = new UnlockManager.DialogParams();
                    data.level = new_unlock_level;
                    data.type = TYPE.RARE_PANEL;
                    data.title = "DIALOG_UNLOCK_TITLE01";
                    data.message = "DIALOG_UNLOCK_RARE_MESSAGE0" + new_unlock_level.ToString();
                    this._rareDialog(data);
                }
            }
        }

        private void _unlockThunder(int new_unlock_level)
        {
            int dialog_show = SaveWrapper.getInt(KeyDefine.THUNDER_UNLOCK_LEVEL, 0);
            if (new_unlock_level > dialog_show) {
                string word_thunder = StringManager.Instance.get("WORD_THUNDER");
                string word_stone = StringManager.Instance.get("WORD_STONE");
                SaveWrapper.setInt(KeyDefine.THUNDER_UNLOCK_LEVEL, new_unlock_level);
                DialogManager.Param param = DialogManager.createParam();
                param.title = StringManager.Instance.get("DIALOG_UNLOCK_TITLE01", word_thunder);
                param.message = StringManager.Instance.get("DIALOG_UNLOCK_THUNDER_MESSAGE01", word_thunder) + "\n\n" + StringManager.Instance.get("DIALOG_UNLOCK_THUNDER_MESSAGE02");
                // The label doubles as the button identity: the callback compares the pressed
                // button name with it to decide whether to show the follow-up explanation.
                string about_button = word_thunder + "?";
                param.buttonNames = new string[]
                {
                    about_button,
                    DialogManager.OK
                };
                param.callback = button_name =>
                {
                    if (button_name != about_button)
                    return;
                    param = DialogManager.createParam();
                    param.title = about_button;
                    // The follow-up text is built from the stone word and the thunder's
                    // TARGET_MAX_NUM, read from BlockClasses at the time the button is pressed.
                    param.message = StringManager.Instance.get("DIALOG_UNLOCK_THUNDER_MESSAGE03", word_stone) + "\n\n" + StringManager.Instance.get("USE_THUNDER_MESSAGE01", new string[] { word_stone, this.bc.thunder.TARGET_MAX_NUM.ToString() });
                    param.buttonNames = new string[]
                    {
                        DialogManager.OK
                    };
                    UnityEngine.Object.FindObjectOfType<DialogManager>().add(param);
                };

                GameUtil.Instance.wait(1.5f, () =>
                {
                    this.common.sound.play("Item5A");
                    UnityEngine.Object.FindObjectOfType<DialogManager>().add(param);
                });
            }
        }
        private void _rareDialog(UnlockManager.DialogParams data) {
            GameUtil.Instance.wait(1.5f, () =>
            {
                this.common.sound.play(data.sound);
                DialogManager.Param param = DialogManager.createParam();
                // The title key takes the resolved WORD_SECRET_PANEL text as its argument, while
                // the message key is resolved with no argument.
                param.title = StringManager.Instance.get(data.title, StringManager.Instance.get("WORD_SECRET_PANEL"));
                param.message = StringManager.Instance.get(data.message);
                param.buttonNames = new string[]
                {
          DialogManager.OK
                };
                UnityEngine.Object.FindObjectOfType<DialogManager>().add(param);
            });
        }
    }
}
