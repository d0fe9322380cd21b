/*
 * Lists the slot numbers of the WB_MULTICONTROL array that xmldoc reads by index. Slots up to
 * ADDR_WB_MAXOPTION hold capture settings written under Params. The later slots feed the
 * AdcNoiseCalInfo section.
 */
using System.Xml.Serialization;

namespace Rendalor.IO
{
    /// <summary>
    /// Each value is a position in the array passed to xmldoc.WriteXmlDoc, so every member must
    /// keep its number. Inserting or reordering a member shifts every later index and every
    /// xmlobject entry built on it.
    /// </summary>
    internal enum addr_option
    {
        ADDR_WB_FILEVERSION = 0,    /* [0] ファイルバージョン値                         */
        ADDR_WB_FILEFORMAT,         /* [1] ファイルのデータ型式                         */
        ADDR_WB_SAMECNT,            /* [2] データサンプル数                             */
        ADDR_WB_DETAIL,             /* [3] オーバーフロー・ステータス                   */
        ADDR_WB_TRIGPOS,            /* [4] トリガ位置                                   */
        ADDR_WB_CENTER,             /* [5] センター周波数                               */
        ADDR_WB_SPAN,               /* [6] キャプチャスパン                             */
        ADDR_WB_SAMPLINGCLOCK,      /* [7] サンプリングクロック                         */

        ADDR_WB_IF_BANDPATH,		/* [8] IF Switch Band Pathを表すBitの合計値         */
        ADDR_WB_REFLEVEL,			/* [9] Screen Reference Level                       */
        ADDR_WB_ATTENUATOR,       /* [10] ATTENUATOR より算出                         */
        ADDR_WB_INTGAIN,			/* [11] IF GAIN                                     */
        ADDR_WB_PREAMP,				/* [12] 高帯域Preampのオン/オフを表すBitの合計値    */
        ADDR_WB_IQREVERSE,			/* [13] formatIQ データのREVERSE・ビット            */

        ADDR_WB_EXT_TRIG,			/* [14] Triggered/Free Run                          */
        ADDR_WB_EXT_TRIGSOURCE,		/* [15] TRIGGER  SOURCE                             */
        ADDR_WB_TRIG_LEVEL,         /* [16] 0:EXT Trigger以外                           */
        ADDR_WB_EXT_TRIGDELAY,		/* [17] 外部トリガの遅延時間                        */
        ADDR_WB_EXT_gREFADJ,		/* [18] 基準レベル                                  */

        ADDR_WB_EXT_REFDISP,		/* [19] 基準レベル      0:EXT Reference以外         */
        ADDR_WB_CORRECTIONFACTOR,	/* [20] バースト幅の補正係数                        */
        ADDR_WB_EXT_TERMINAL,		/* [21] 外部接続先                                  */

        ADDR_WB_OSCREFPOS,          /* [22]                                             */
        ADDR_WB_EXT_TRIGSLOP,		/* [23] 外部トリガスロープ設定値                    */
        ADDR_WB_EXTMIXERBAND,		/* [24] M-ハーモニックミキサ帯域の識別番号          */

        ADDR_WB_EXTMIXERBIAS,		/* [25] ミキサバイアスレベル                        */
		ADDR_WB_EXTMIXERLOSS,		/* [26] M-ハーモニックミキサの変換損                */
		ADDR_WB_DIG_MWPRESELECTOR,  /* [27]                                             */

        /// <summary>
        /// This is an alias equal to 27, not a new slot. The Params loop in xmldoc stops at the
        /// first key above it, and the AdcNoiseCalInfo loop takes only keys above it.
        /// </summary>
        ADDR_WB_MAXOPTION = ADDR_WB_DIG_MWPRESELECTOR, /* 最大パラメータ番号            */
        /// <summary>
        /// Implicit numbering continues from the alias's value, so this member is 28, as its
        /// comment says.
        /// </summary>
        ADDR_WB_POINT,				/* [28]ADCNOISE TDEMAPスイープ数                    */
        ADDR_WB_STEPFREQ,			/* [29]アライメントサンプリング周波数／ステップサイズ     */
        ADDR_WB_ALPHA,				/* [30]アライメント変調深度                         */
        /// <summary>
        /// Slot 31 starts a run that xmldoc reads through to the last element of the array, however
        /// long that is.
        /// </summary>
        ADDR_WB_NOISETABLE_START,	/* [31]～SW_FOR_DGZ_INFORMATION_xxのひとつ前 */
    };
}
