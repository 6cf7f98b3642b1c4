/// <summary>
/// Shared enumerations and single-method interfaces used across the game code, with no logic of
/// their own. Several enums use a MAX member or explicit values that skip numbers, so any int casts
/// and range checks depend on the exact numbering here. Reordering or inserting members changes
/// those numbers. GameDifficulty.MAX is 5, the count of members before it.
/// </summary>
public enum GameDifficulty { Easy, Normal, Hard, UltraHard, Endless, MAX }
public enum GameMode { Encounter, Minigame }
/// <summary>
/// MAX sits second here, so Idle=0, Shoot=1, MAX=2, and Move, Intro and Exit take 3, 4 and 5.
/// </summary>
public enum GridActionType { Idle, Shoot, MAX, Move, Intro, Exit }
public enum HudCanvasType { GAMEHUD_CANVAS, INGAMEHUD_CANVAS }
public interface IBuffable 
{
    void OnBuff(UnityEngine.GameObject buffObject, BuffEventArgs args);
}
public interface IHittable
{
    void OnHit(UnityEngine.GameObject hitter, HitEventArgs args);
}
public interface IPickable
{
    void Pickup(UnityEngine.GameObject picker);
}
public interface IStatScalable 
{
    void ScaleStats(int level);
}

public enum InGameEffectType { SMOKE_POOF_SMALL, SMOKE_POOF_BIG, BOSS_LAND }
public enum LeanProp
{
    position, localPosition,
    x, y, z,
    localX, localY, localZ,
    scale, color
}

public enum MenuCanvasType
{
    /// <summary>
    /// Implicit members continue from the previous value: START_LOADING_CANVAS is 6,
    /// NEXTLEVEL_CANVAS 102, GAMEOVER_CANVAS 111 and LOGIN_CANVAS 202. MINIGAME_CANVAS (80) is
    /// declared after EXIT_CANVAS (100), so declaration order is not numeric order.
    /// </summary>
    NULL = -1, LOADING_CANVAS, MAINHUD_CANVAS, MAINMENU_CANVAS = 5, START_LOADING_CANVAS, LOGO_CANVAS, TITLESCREEN_CANVAS,
    LEVELSELECT_CANVAS = 10, CHARACTERSELECT_CANVAS = 15, SHOP_CANVAS = 20, SETTINGS_CANVAS = 25, CREDITS_CANVAS = 95,
    EXIT_CANVAS = 100, MINIGAME_CANVAS = 80, INGAME_CANVAS = 101, NEXTLEVEL_CANVAS, INGAMESETTINGS_CANVAS, RETURNTOMAINMENU_CANVAS, CHARACTERINFO_CANVAS = 105,
    PAUSE_CANVAS = 110, GAMEOVER_CANVAS, SPECIALSKILL_CANVAS,OPERATIONMESSAGEPROMPT_CANVAS= 199, NOTIFICATIONPROMPT_CANVAS = 200, REGISTER_CANVAS , LOGIN_CANVAS, FADE_CANVAS = 300
}
public enum MenuMap { Menu, Character = 90, Shop = 180, Level = 270 }
public enum MinionType
{
    NoobTiki, LightFootTiki, HeavyFootTiki, ShooterTiki, Lieutenant, LightCharger, HeavyCharger,
    Totem, TutorialTiki,
    GridLightFootTiki, GridHeavyFootTiki, GridDoubleShotTiki, GridSpreadShotTiki, GridBomberTiki, GridLieutenant,
    Gorilla, Toad, Bat, WarchiefShaman, MAX
}

public enum PState
{
    Alive, Death, Invulnerable
}

/// <summary>
/// Numbering starts at 1, so default(PowerUpType), which is 0, matches no member.
/// </summary>
public enum PowerUpType { InstaKill = 1, SloMo, Rambo, Tikiments, Invulnerable, ExtraLife, ExtraBomb }

public enum PricingType { Coin, Gem, Money }

public enum PromptType { Reward, Text }
public enum RewardType { Coin, Gem }

public enum ShopItemCategory { Coin, Gem, SS, GameItem, Remove, Bundle }
/// <summary>
/// Each group starts on its own hundred: unlocks run 100-104 and replenishes 200-201.
/// </summary>
public enum ShopItemType
{
    GetCoin, GetGem, GetCoinGem,
    UnlockRambo = 100, UnlockSlomo, UnlockInstakill, UnlockTikiments, UnlockAllSS,
    ReplenishBomb = 200, ReplenishAp,
    RemoveAds = 300
}
public enum StatModType { Flat = 100, PercentAdd = 200, PercentMult = 300 }

public enum TikiType
{
    Default, Berserker,
    FireChief, IceChief, LightningChief,
    TikiTank, Scout, TikaBoom, DaTinki, SummonerTiki,
}

public enum TileMapType
{
    /// <summary>
    /// Beach_Cave=8 skips 7, so no member has value 7 and Null ends at 17.
    /// </summary>
    Beach, Jungle, Cave, Beace_Jungle, Jungle_Beach, Jungle_Cave, Cave_Jungle, Beach_Cave = 8, Cave_Beach, Temple,
    Temple_Beach, Temple_Jungle, Temple_Cave, Beach_Temple, Jungle_Temple, Cave_Temple, Null
}
public enum TilePattern { Diagonal, Horizontal, Vertical, Random, Sequence, MAX, Move = 98, Idle = 99 }
public enum TileSide
{
    Enemy = 0, Player = 1
}


public enum ValueRangeCompareMethod { ValueInsideRange, ValueOutsideRange, ExactValue }

public enum WeaponType { Spear, BombTimer, Bomb }
