/*
 * Collects fixed string keys in static readonly fields, grouped by topic: versions, boot and play
 * counts, reviews, network notices, unlock levels, tutorials, block state, colour levels, sound,
 * scores and highs, missions, ads and purchases. The key text is each field's value, not its name,
 * and every value here is distinct, so no two fields share a key. Values that end in an underscore
 * keep any text appended after them set apart from the key itself.
 */
using UnityEngine;

public class KeyDefine : MonoBehaviour {

    public static readonly string FIRST_VERSION                  = "first_version";
    public static readonly string CURRENT_VERSION                = "current_version";

    /// <summary>
    /// These values end in _key, unlike most others, so the text can't be derived from the field
    /// name alone.
    /// </summary>
    public static readonly string BOOT_COUNT                     = "boot_count_key";
    public static readonly string FIRST_BOOT_DATE                = "first_boot_date_key";

    public static readonly string REVIEW_DONE                    = "review_done";

    /// <summary>
    /// This value ends in two underscores, unlike the single-underscore prefixes elsewhere.
    /// </summary>
    public static readonly string NETWORK_CONFIG                 = "network_config__";
    public static readonly string SERVER_NOTICE_ID_              = "server_notice_id_";

    public static readonly string PLAY_START_DATE                = "play_start_date_key";
    public static readonly string PLAY_END_DATE                  = "play_end_date_key";
    public static readonly string PLAY_COUNT                     = "play_count";
    public static readonly string GAMEOVER_COUNT                 = "gameover_count";

    public static readonly string RARE_UNLOCK_LEVEL              = "rare_unlock_level";
    public static readonly string THUNDER_UNLOCK_LEVEL           = "thunder_unlock_level";

    public static readonly string TUTORIAL_IS_COMPLETE_ON_FIRST_DEMO     = "tutorial_is_complete_on_first_demo";
    public static readonly string TUTORIAL_IS_COMPLETE_ALL_ACHIVEMENTS   = "tutorial_is_complete_all_achivements";
    public static readonly string TUTORIAL_IS_COMPLETE_ACHIVEMENT_ID_    = "tutorial_is_complete_achivements_id_";

    /// <summary>
    /// SAVE_BLOCK_ID_ and SAVE_WAIT_BLOCK_ID_ end in an underscore, while the rest of this group
    /// are whole keys.
    /// </summary>
    public static readonly string SAVE_BLOCK_ID_                 = "save_block_id_";
    public static readonly string SAVE_WAIT_BLOCK_ID_            = "save_wait_block_id_";
    public static readonly string SAVE_WAIT_BLOCK_COUNT          = "save_wait_block_count";
    public static readonly string IS_LAST_BLOCK_SAVED            = "is_last_block_saved";
    public static readonly string LAST_CURRENT_TURN              = "last_current_turn";
    public static readonly string LAST_BLOCK_ID                  = "last_block_id";
    public static readonly string LAST_CURRENT_SCORE             = "last_current_score";

    public static readonly string LAST_MAX_LEVEL_RED             = "last_max_level_red";
    public static readonly string LAST_MAX_LEVEL_BLUE            = "last_max_level_blue";
    public static readonly string LAST_MAX_LEVEL_YELLOW          = "last_max_level_yellow";

    public static readonly string LAST_MAX_LEVEL_DEFEAT          = "last_max_level_defeat";
    public static readonly string LAST_MAX_LEVEL_GET             = "last_max_level_get";

    public static readonly string LAST_RED_BLOCK_APPEAR_COUNT    = "last_red_block_appear_count";

    public static readonly string LAST_MUSIC_ID                  = "last_music_id";
    public static readonly string BGM_ON                         = "bgm_on";
    public static readonly string SOUND_ON                       = "sound_on";

    public static readonly string LAST_THUNDER_COUNT             = "last_thunder_count";

    public static readonly string CURRENT_SCORE                  = "current_score";
    public static readonly string TOTAL_CURRENT_SCORE            = "total_current_score";
    public static readonly string TOTAL_ALL_SCORE                = "total_all_score";
    public static readonly string HIGH_SCORE                     = "high_score";
    public static readonly string HIGH_TURN                      = "high_turn";
    public static readonly string COLLECTION_COUNT_ID_           = "collection_count_id_";
    public static readonly string CURRENT_STONE_COUNT            = "current_stone_count";

    public static readonly string HIGH_RED_APPEAR_LEVEL          = "high_red_appear_level";
    public static readonly string HIGH_BLUE_CREATE_LEVEL         = "high_blue_create_level";
    public static readonly string HIGH_YELLOW_CREATE_LEVEL       = "high_yellow_create_level";
    /// <summary>
    /// These values name a colour that the field names leave out: HIGH_DEFEAT_LEVEL is keyed by
    /// high_red_defeat_level and HIGH_GET_LEVEL by high_yellow_get_level.
    /// </summary>
    public static readonly string HIGH_DEFEAT_LEVEL              = "high_red_defeat_level";
    public static readonly string HIGH_GET_LEVEL                 = "high_yellow_get_level";

    public static readonly string IS_HIGH_SCORE_GAME             = "is_high_score_game";
    public static readonly string IS_HIGH_TURN_GAME              = "is_high_turn_game";

    public static readonly string IS_GOT_GAMEOVER_STONE          = "is_got_gameover_stone";

    public static readonly string ADVICE_INDEX                   = "advice_index";

    /// <summary>
    /// These values begin with tmission, not mission. The value is the key, so changing it would
    /// stop matching entries keyed by the old text.
    /// </summary>
    public static readonly string MISSION_UNLOCKED_ID_           = "tmission_unlocked_id_";
    public static readonly string MISSION_DONE_ID_               = "tmission_done_id_";

    public static readonly string SHOW_BANNER_AD                 = "show_banner_ad";
    public static readonly string SHOW_INTERSTITIAL_AD           = "show_interstitial_ad";
    public static readonly string SHOW_MOVIE_AD                  = "show_movie_ad";

    public static readonly string AD_BANNER_TYPE                 = "ad_banner_type";
    /// <summary>
    /// The value's spelling differs from the field name; keep it as written for the same reason.
    /// </summary>
    public static readonly string AD_INTERSTITIAL_TYPE           = "ad_interstital_type";
    public static readonly string AD_MOVIE_TYPE                  = "ad_movie_type";

    /// <summary>
    /// Unlike the writable fields in Define, every field here is read-only after static
    /// initialization.
    /// </summary>
    public static readonly string PURCHASE_COUNT_ID_             = "purchase_count_id_";
}
