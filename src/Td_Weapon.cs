using System.Collections.Generic;

/// <summary>
/// Weapon table (Table/Weapon.json): the player's figure and gun.
/// </summary>
public class Td_Weapon
{
    [System.Serializable]
    public class Param
    {
        public int Id;
        /// <summary> Folder of the figure's sprites, named role_&lt;Id&gt;_&lt;part&gt;. </summary>
        public string Path;
        /// <summary> Muzzle position in the figure. </summary>
        public float GunPosX;
        public float GunPosY;
        /// <summary> Level reached (m_ActionLevel) that unlocks the weapon. </summary>
        public int Unlock;
    }

    public List<Param> Params;
}
