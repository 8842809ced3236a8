/*
 * Drives the skin, weapon, language and consent panels and the end-of-round skin unlock. The
 * helpers read a tile's Lock or Random mark and the sprites on the wall and the tank. Unlocks are
 * raised by setting saved progress such as the play action or level, then calling CheckSkin or
 * reopening the panel so the tiles redraw. Restart confirms that each choice is saved.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SkinTests : GameTest
{
    private static Image Child(string name, Transform parent)
    {
        // The named object is looked up under parent, and its Image is returned.
        return Gutil.FindChirdInParent(name, parent).GetComponent<Image>();
    }

    private static bool TileShows(string tile, string mark)
    {
        // The mark is a child of the tile; its own active flag tells whether it is shown.
        return Gutil.FindChirdInParent(mark, Host.Find(tile).transform).activeSelf;
    }

    private static string Gun()
    {
        return Child("Gun", Game.m_Player.playerSkin.transform).sprite.name;
    }

    [Fact]
    public void ChoosingASkinRedrawsThePlayFieldAndIsSaved()
    {
        Click("btn_Skin");
        for (int id = 1000; id <= 1007; id++)
        {
            Assert.True(Shown("Skin_" + id));
        }
        // Tile 1000 is the random choice, 1001 is open from the start and 1002 is still locked.
        Assert.True(TileShows("Skin_1000", "Random"));
        Assert.False(TileShows("Skin_1001", "Lock"));
        Assert.True(TileShows("Skin_1002", "Lock"));
        // Clicking a locked tile changes nothing: skin 1001 and its background stay.
        Click("Skin_1002");
        Assert.Equal(1001, Data.m_SkinId);
        Assert.Equal("skin_bg_1001", Child("spr_Down", Game.m_Wall.transform).sprite.name);

        Data.m_PlayAction = 12;
        // Play action 12 unlocks every skin up to 1007. The panel is closed and reopened so the
        // tiles show it.
        Data.CheckSkin();
        Click("btn_Close");
        Click("btn_Skin");
        Assert.False(TileShows("Skin_1007", "Lock"));
        Image floor = Child("Floor", Game.m_Wall.transform);
        Text swipe = Host.Find("lbl_SwipeToBegin").GetComponent<Text>();
        Click("Skin_1005");
        Assert.Equal("base_img_12_role_stand_location", floor.sprite.name);
        Assert.Equal(1f, floor.color.a);
        // Skins 1005 and 1006 differ in the floor's alpha and in the colour of the start label.
        Assert.Equal(Color.black, swipe.color);
        Click("Skin_1006");
        Assert.Equal(0f, floor.color.a);
        Assert.Equal(Color.white, swipe.color);
        Click("Skin_1007");
        Assert.Equal("skin_bg_1007", Child("spr_Down", Game.m_Wall.transform).sprite.name);
        Assert.Equal("base_img_13_role_stand_location", floor.sprite.name);
        Assert.Equal(1f, floor.color.a);
        Assert.Equal(Gutil.StringToColor("101010"), Game.m_Camera.backgroundColor);
        Assert.Equal(Gutil.StringToColor("202020"), Host.Find("spr_Mask").GetComponent<Image>().color);

        Restart();
        // After the restart the background, mask and label colours come back from the save, and
        // the round's balls use the skin's ball sprite.
        Assert.Equal("skin_bg_1007", Child("spr_Down", Game.m_Wall.transform).sprite.name);
        Assert.Equal(Gutil.StringToColor("202020"), Host.Find("spr_Mask").GetComponent<Image>().color);
        Assert.Equal(Color.white, Host.Find("lbl_SwipeToBegin").GetComponent<Text>().color);
        Click("btn_SwipeToBegin");
        Host.Wait(2);
        Assert.Equal("skin_ball_1007", Child("spr_EnemyItem", Game.m_EnemyControl.m_ListEnemy[0].transform).sprite.name);
    }

    [Fact]
    public void TheRandomTileDrawsAnUnlockedSkinAtEachContinue()
    {
        Data.m_PlayAction = 4;
        Data.CheckSkin();
        Click("btn_Skin");
        HashSet<int> drawn = new HashSet<int>();
        // Twelve random clicks reach every skin unlocked at play action 4, which is 1001 to 1003,
        // and nothing else.
        for (int i = 0; i < 12; i++)
        {
            Click("Skin_1000");
            drawn.Add(Game.m_Wall.m_skin.SkinId);
        }
        Assert.True(Data.IsRandomSkin);
        Assert.Equal(new HashSet<int> { 1001, 1002, 1003 }, drawn);
        Click("Skin_1002");
        // Choosing a fixed skin turns random off; clicking tile 1000 turns it back on.
        Assert.False(Data.IsRandomSkin);
        Click("Skin_1000");
        Click("btn_Close");

        Click("btn_SwipeToBegin");
        PlayUnderBalls(60);
        Assert.Equal(GameState.Sucess, Game.m_GameState);
        // The skin does not change during the round; a new one is drawn only on continue.
        Assert.Equal(1001, Game.m_Wall.m_skin.SkinId);
        // Seeding Unity's random generator makes the draw at continue fixed, so the skin is known.
        UnityEngine.Random.InitState(4);
        Click("btn_TapToContinue");
        Assert.Equal(1003, Game.m_Wall.m_skin.SkinId);
    }

    [Fact]
    public void ChoosingAWeaponDressesTheTankAndIsSaved()
    {
        Click("btn_Weapon");
        for (int id = 1; id <= 5; id++)
        {
            Assert.True(Shown("Weapon_" + id));
        }
        Assert.True(TileShows("Weapon_Random", "Random"));
        Assert.True(TileShows("Weapon_2", "Lock"));
        // Weapon 2 is locked, so the tank keeps the first gun.
        Click("Weapon_2");
        Assert.Equal("role_1_gun", Gun());

        Data.m_ActionLevel = 3;
        Click("btn_Close");
        Click("btn_Weapon");
        // Level 3 unlocks weapon 3, seen once the panel is reopened.
        Assert.False(TileShows("Weapon_3", "Lock"));
        Click("Weapon_3");
        Assert.Equal("role_3_gun", Gun());
        // Weapon 3 also moves the muzzle to 120 above the tank.
        Assert.Equal(new Vector3(0, 120), Game.m_Player.playerSkin.BulletPos.transform.localPosition);
        Restart();
        Assert.Equal("role_3_gun", Gun());

        Click("btn_Weapon");
        HashSet<string> drawn = new HashSet<string>();
        for (int i = 0; i < 12; i++)
        {
            Click("Weapon_Random");
            drawn.Add(Gun());
        }
        Assert.True(Data.IsWeaponRandom);
        Assert.True(drawn.Count > 1);
        // The random draws vary and stay within the three unlocked guns; Subset checks drawn
        // against the larger set.
        Assert.Subset(new HashSet<string> { "role_1_gun", "role_2_gun", "role_3_gun" }, drawn);
    }

    [Fact]
    public void SwitchingLanguageRelabelsAtOnceAndAfterARestart()
    {
        // The Power tab is chosen first, so the new language shows on the Power title straight
        // away.
        Click("toggle_Power");
        Click("btn_Language");
        Click("btn_Lang_1");
        Assert.False(Shown("btn_Lang_1"));
        Assert.Equal("Potencia", Label("lbl_AttributeUpgradeTitle"));
        Click("toggle_Speed");
        Assert.Equal("3 disparos/s", Label("lbl_AttributeUpgrade"));
        Restart();
        // The language is saved but the tab is not: after the restart the Speed tab shows, in
        // Spanish.
        Assert.Equal("Velocidad", Label("lbl_AttributeUpgradeTitle"));
        Assert.Equal("3 disparos/s", Label("lbl_AttributeUpgrade"));
        Click("btn_Language");
        Click("btn_Lang_0");
        Assert.Equal("3 shots/s", Label("lbl_AttributeUpgrade"));
    }

    [Fact]
    public void TheConsentButtonOpensTheConsentPanelAgain()
    {
        Click("btn_Agree");
        Click("btn_Gdpr");
        Assert.True(Shown("btn_Agree"));
        Click("btn_Agree");
        Assert.False(Shown("btn_Agree"));
    }

    [Fact]
    public void ARoundThatMeetsTheConditionUnlocksItsSkinOnce()
    {
        // Play action 1 is one round short of the condition for skin 1002.
        Data.m_PlayAction = 1;
        Click("btn_SwipeToBegin");
        PlayUnderBalls(60);
        Assert.Equal(GameState.Sucess, Game.m_GameState);
        // Exactly one unlock popup appears, for skin 1002, marked New, and a click dismisses it.
        List<GameObject> shown = EngineHost.SceneObjects().FindAll(o => o.name == "SkinTargetUI");
        Assert.Single(shown);
        Assert.Equal("skin_icon_1002", Child("spr_Icon", shown[0].transform).sprite.name);
        Assert.True(Shown("New"));
        Click("SkinTargetUI");
        Assert.False(Shown("SkinTargetUI"));

        Click("btn_TapToContinue");
        PlayUnderBalls(90);
        // If the second round ends in death, restarting from the revive popup and waiting still
        // ends the round.
        if (Game.m_GameState == GameState.Relife)
        {
            Click("btn_ReStart");
            Host.Wait(2);
        }
        // Two rounds raise play action from 1 to 3, but no second popup appears, and after a
        // restart only 1002 is unlocked.
        Assert.Equal(3, Data.m_PlayAction);
        Assert.False(Shown("SkinTargetUI"));
        Restart();
        Click("btn_Skin");
        Assert.False(TileShows("Skin_1002", "Lock"));
        Assert.True(TileShows("Skin_1003", "Lock"));
    }
}
