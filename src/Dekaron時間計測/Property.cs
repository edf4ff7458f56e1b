/*
 * Plain data holder: timing values, four modifier flags, four key codes, a screen position and one
 * flag, all public fields with no logic.
 */
using System;
using System.Runtime.Serialization.Formatters.Soap;
using System.Windows.Forms;

namespace Dekaron時間計測
{
    /// <summary>
    /// Serializable lets runtime formatters write every field of this class, so renaming, removing
    /// or retyping a field changes the stored layout.
    /// </summary>
    [Serializable]
    public class Property
    {
        public int GuideTime;                             //案内からwaveまで
        public int DelayTime;                             //ダイアログからwaveまで
        public int EffectiveTime;                         //waveの効果時間
        public int RepopTime;                             //再Pop時間
        public bool ALTorCTR1;                                   //高圧wave　ALTorCTR 
        public bool ALTorCTR2;                                   //燃焼剤　ALTorCTR 
        public bool ALTorCTR3;                                   //モンスターの爪　ALTorCTR 
        public bool ALTorCTR4;
        public int key1;                                  //keyconfigの数値
        public int key2;
        public int key3;
        public int key4;
        public int x;                                     //位置の情報
        public int y;
        public bool check1;                               //民族wind変数
    }
}
