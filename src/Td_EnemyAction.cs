using System.Collections.Generic;

/// <summary>
/// Level table (Table/EnemyAction.json): one row per level.
/// </summary>
public class Td_EnemyAction
{
    [System.Serializable]
    public class Param
    {
        /// <summary> The level. </summary>
        public int Id;
        /// <summary> Exponents of the ball life range (see EnemyControl.Init). </summary>
        public float Min;
        public float Max;
        /// <summary> Comma-separated enemy group ids; one is picked at random from each. </summary>
        public string Grounp1;
        public string Grounp2;
        public string Grounp4;
        public string Grounp5;
    }

    public List<Param> Params;
}
