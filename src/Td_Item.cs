using System.Collections.Generic;

/// <summary>
/// Item table (Table/Item.json): one row per power-up.
/// </summary>
public class Td_Item
{
    [System.Serializable]
    public class Param
    {
        /// <summary> The ItemType value. </summary>
        public int Id;
        /// <summary> Sprite name under Sprite/Item/. </summary>
        public string Icon;
        /// <summary> Relative chance of this item when one drops. </summary>
        public int weight;
    }

    public List<Param> Params;
}
