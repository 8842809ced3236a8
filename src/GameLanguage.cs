using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts in the chosen language (m_GameDataMgr.m_Language), from Table/Language.json: the
/// languages' own names, and per text id one text per language in the same order.
/// </summary>
public class GameLanguage
{
    [System.Serializable]
    public class Param
    {
        public int Id;
        public List<string> Texts;
    }

    public class Table
    {
        /// <summary> Each language's name in itself, as the language panel shows it. </summary>
        public List<string> Languages;
        public List<Param> Params;
    }

    private Table m_Table;
    private Dictionary<int, Param> m_DicText = new Dictionary<int, Param>();

    public GameLanguage()
    {
        TextAsset textAsset = Resources.Load<TextAsset>("Table/Language");
        m_Table = JsonUtility.FromJson<Table>(textAsset.text);
        for (int i = 0; i < m_Table.Params.Count; i++)
        {
            m_DicText.Add(m_Table.Params[i].Id, m_Table.Params[i]);
        }
    }

    public string GetInfo(int id)
    {
        return m_DicText[id].Texts[Singleton.Instance.m_GameDataMgr.m_Language];
    }

    /// <summary>
    /// The languages' names; an index here is a value of m_Language.
    /// </summary>
    public List<string> GetLanguages()
    {
        return m_Table.Languages;
    }
}
