using System.Collections.Generic;

/// <summary>
/// Skin table (Table/Skin.json): 1000 is the random tile of the skin panel, 1001 on are skins.
/// </summary>
public class Td_Skin
{
    [System.Serializable]
    public class Param
    {
        public int SkinId;
        /// <summary> Sprite path of the scene's bottom picture. </summary>
        public string Path;
        /// <summary> Camera background colour, "rrggbb". </summary>
        public string HexColor;
        /// <summary> Sprite path of the balls. </summary>
        public string BallSkin;
        /// <summary> Main menu background colour, "rrggbb". </summary>
        public string MainBgColor;
        /// <summary> Sprite path of the skin's tile icon. </summary>
        public string Icon;
        /// <summary> Rounds played (m_PlayAction) that unlock the skin. </summary>
        public int Unlock;
    }

    public List<Param> Params;
}
