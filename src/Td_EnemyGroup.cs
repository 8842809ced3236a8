using System.Collections.Generic;

/// <summary>
/// Enemy group table (Table/EnemyGroup.json).
/// </summary>
public class Td_EnemyGroup
{
    [System.Serializable]
    public class Param
    {
        public int Id;
        /// <summary>
        /// "a|b,c": commas split waves, each '|' entry is one ball's table level 1-4.
        /// </summary>
        public string EnemyGroup;
    }

    public List<Param> Params;
}
