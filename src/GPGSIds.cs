/// <summary>
/// Ids for the Play Games achievements and the one leaderboard. There is one public const per
/// entry, and the trailing comment holds its title. Entries follow no set order, so the tiers of
/// one counter lie far apart. The notes below list each series where it first appears. Being const,
/// each value is copied into calling code when that code compiles, so a changed value reaches
/// another assembly only once that assembly is rebuilt. Renaming a field breaks every call site.
/// Changing only its value does not.
/// </summary>
public static class GPGSIds {
  /// <summary>
  /// The death series runs 1, 3, 5, 10, 100, 250, 500 and 1000 times, and each tier is its own
  /// constant.
  /// </summary>
  public const string achievement_died_10_times = "placeholder_achievement_died_10_times"; //Died 10 times
  /// <summary>
  /// The toad series runs kill_1_toad, then 5, 10, 50, 100, 1000, 5000 and 10000 toads. The
  /// spear-only toad entry is separate.
  /// </summary>
  public const string achievement_kill_100_toads = "placeholder_achievement_kill_100_toads"; //Kill 100 toads
  /// <summary>
  /// The heavy tiki series starts at kill_heavy_tiki, then runs 10, 500, 1000, 25000, 50000, 100000
  /// and 1000000.
  /// </summary>
  public const string achievement_kill_25000_heavy_tikis = "placeholder_achievement_kill_25000_heavy_tikis"; //Kill 25000 heavy tikis
  /// <summary>
  /// The charger series starts at kill_charger, then runs 10, 500, 1000, 25000, 50_000, 100_000 and
  /// 1_000_000. Digit grouping differs between names, so search for every spelling of a number.
  /// </summary>
  public const string achievement_kill_1000_chargers = "placeholder_achievement_kill_1000_chargers"; //Kill 1,000 chargers
  /// <summary>
  /// The health series runs 1, 3, 5, 10, 50, 100, 250, 500 and 1000.
  /// </summary>
  public const string achievement_acquire_5_health = "placeholder_achievement_acquire_5_health"; //Acquire 5 health
  /// <summary>
  /// The series for collecting all the coins in the minigame runs 1, 5, 10, 25, 50, 100, 500 and
  /// 1000 times.
  /// </summary>
  public const string achievement_collect_all_the_coins_in_minigame_100_times = "placeholder_achievement_collect_all_the_coins_in_minigame_100_times"; //Collect all the coins in minigame 100 times
  public const string achievement_acquire_10_health = "placeholder_achievement_acquire_10_health"; //Acquire 10 health
  public const string achievement_kill_50000_heavy_tikis = "placeholder_achievement_kill_50000_heavy_tikis"; //Kill 50,000 heavy tikis
  /// <summary>
  /// The tiki series runs kill_1st_tiki, 10, 25000, 50000 and a_million_tikis. Its field names use
  /// no single numbering pattern.
  /// </summary>
  public const string achievement_kill_50000_tikis = "placeholder_achievement_kill_50000_tikis"; //Kill 50,000 tikis
  /// <summary>
  /// The warchief shaman series runs 1, 5, 10, 50, 100, 1000, 5000 and 10000. A spear-only entry
  /// stands apart from it.
  /// </summary>
  public const string achievement_kill_5000_warchief_shamans = "placeholder_achievement_kill_5000_warchief_shamans"; //Kill 5000 warchief shamans
  /// <summary>
  /// The boss series starts at kill_a_boss, then runs 10, 500, 1000, 25000, 50_000, 100_000 and
  /// 1_000_000 any_bosss.
  /// </summary>
  public const string achievement_kill_50_000_any_bosss = "placeholder_achievement_kill_50_000_any_bosss"; //Kill 50.000 any bosss
  /// <summary>
  /// Bombs have three separate series, each with distinct ids. The first is throw_1_bomb and
  /// throw_3_bombs. The second is throw_bomb_N_times for 1, 3, 5, 10, 50, 100, 250, 500 and 1000.
  /// The third is use_N_bombs for 10, 50, 100, 250, 500, 1_000 and 5_000.
  /// </summary>
  public const string achievement_throw_3_bombs = "placeholder_achievement_throw_3_bombs"; //Throw 3 bombs
  /// <summary>
  /// The spear-only entries cover gorilla, warchief shaman, bat, toad and all bosses. Throwing the
  /// spear has tiers of 100 and 1000 times.
  /// </summary>
  public const string achievement_kill_gorilla_using_spear_only = "placeholder_achievement_kill_gorilla_using_spear_only"; //Kill gorilla using spear only
  /// <summary>
  /// The coins-in-one-run series runs 100, 500, 700, 1000, 10000, 100000, 250000, 500000 and
  /// 1000000. The gems-in-one-run series runs 5, 10, 50, 100, 500 and 1000.
  /// </summary>
  public const string achievement_collect_10000_coin_in_one_run = "placeholder_achievement_collect_10000_coin_in_one_run"; //Collect 10000 coin in one run
  /// <summary>
  /// The instakill activation series runs 1, 3, 10, 50 and 100. Kills using instakill have tiers of
  /// 5 and 7, and unlocking the power-up is one more entry.
  /// </summary>
  public const string achievement_acquire_and_activate_1_instakill_times = "placeholder_achievement_acquire_and_activate_1_instakill_times"; //Acquire and Activate 1 Instakill times
  public const string achievement_throw_bomb_1000_times = "placeholder_achievement_throw_bomb_1000_times"; //Throw Bomb 1000 times
  public const string achievement_tikinatic = "placeholder_achievement_tikinatic"; //Tikinatic
  /// <summary>
  /// The bat series runs 1, 5, 10, 50, 100, 1000, 5000 and 10000.
  /// </summary>
  public const string achievement_kill_5000_bats = "placeholder_achievement_kill_5000_bats"; //Kill 5000 bats
  public const string achievement_kill_10000_bats = "placeholder_achievement_kill_10000_bats"; //Kill 10000 bats
  public const string achievement_kill_1000_any_bosss = "placeholder_achievement_kill_1000_any_bosss"; //Kill 1.000 any bosss
  public const string achievement_acquire_and_activate_10_instakill_times = "placeholder_achievement_acquire_and_activate_10_instakill_times"; //Acquire and Activate 10 Instakill times
  /// <summary>
  /// The kill-using-bomb series runs 3, 5 and 7 enemies.
  /// </summary>
  public const string achievement_kill_5_enemy_using_bomb = "placeholder_achievement_kill_5_enemy_using_bomb"; //Kill 5 enemy using bomb
  public const string achievement_kill_10000_warchief_shamans = "placeholder_achievement_kill_10000_warchief_shamans"; //Kill 10000 warchief shamans
  public const string achievement_kill_1000000_heavy_tikis = "placeholder_achievement_kill_1000000_heavy_tikis"; //Kill 1,000,000 heavy tikis
  public const string achievement_died_500_times = "placeholder_achievement_died_500_times"; //Died 500 times
  /// <summary>
  /// The rambo kill series runs 50, 100, 250, 500 and 1000. The rambo activation series runs 1, 3,
  /// 10, 50 and 100, and unlocking the power-up is one more entry.
  /// </summary>
  public const string achievement_kill_1000_enemys_while_using_rambo = "placeholder_achievement_kill_1000_enemys_while_using_rambo"; //Kill 1000 enemys while using rambo
  public const string achievement_use_500_bombs = "placeholder_achievement_use_500_bombs"; //Use 500 bombs
  public const string achievement_throw_bomb_10_times = "placeholder_achievement_throw_bomb_10_times"; //Throw Bomb 10 times
  public const string achievement_kill_1_toad = "placeholder_achievement_kill_1_toad"; //Kill 1 toad
  public const string achievement_kill_10_bats = "placeholder_achievement_kill_10_bats"; //Kill 10 bats
  /// <summary>
  /// The revive series runs 1, 3, 5, 10, 100, 500 and 1000 times.
  /// </summary>
  public const string achievement_revive_10_times = "placeholder_achievement_revive_10_times"; //Revive 10 times
  public const string achievement_collect_1000_gem_in_one_run = "placeholder_achievement_collect_1000_gem_in_one_run"; //Collect 1000 gem in one run
  public const string achievement_collect_all_the_coins_in_minigame_25_times = "placeholder_achievement_collect_all_the_coins_in_minigame_25_times"; //Collect all the coins in minigame 25 times
  /// <summary>
  /// The spreadshot series starts at kill_spreadshot, then runs 10, 500, 1000, 25000, 50_000,
  /// 100_000 and 1_000000.
  /// </summary>
  public const string achievement_kill_1_000000_spreadshots = "placeholder_achievement_kill_1_000000_spreadshots"; //Kill 1,000000 spreadshots
  public const string achievement_kill_500_heavy_tikis = "placeholder_achievement_kill_500_heavy_tikis"; //Kill 500 heavy tikis
  public const string achievement_throw_spear_100_times = "placeholder_achievement_throw_spear_100_times"; //Throw Spear 100 times
  /// <summary>
  /// The barrier activation series runs 1, 3, 10, 50 and 100. Unlocking the barrier power-up is one
  /// more entry.
  /// </summary>
  public const string achievement_acquire_and_activate_50_barrier_times = "placeholder_achievement_acquire_and_activate_50_barrier_times"; //Acquire and Activate 50 Barrier times
  public const string achievement_throw_bomb_3_times = "placeholder_achievement_throw_bomb_3_times"; //Throw Bomb 3 times
  public const string achievement_kill_100_000_chargers = "placeholder_achievement_kill_100_000_chargers"; //Kill 100,000 chargers
  public const string achievement_tikimaniac = "placeholder_achievement_tikimaniac"; //Tikimaniac
  public const string achievement_kill_1000_bats = "placeholder_achievement_kill_1000_bats"; //Kill 1000 bats
  /// <summary>
  /// Character unlocks have two entries, 8 characters and all characters.
  /// </summary>
  public const string achievement_unlocked_all_character = "placeholder_achievement_unlocked_all_character"; //Unlocked All Character
  public const string achievement_revive_5_times = "placeholder_achievement_revive_5_times"; //Revive 5 times
  public const string achievement_kill_1_000_000_any_bosss = "placeholder_achievement_kill_1_000_000_any_bosss"; //Kill 1.000.000 any bosss
  public const string achievement_throw_1_bomb = "placeholder_achievement_throw_1_bomb"; //Throw 1 bomb
  public const string achievement_died_1_times = "placeholder_achievement_died_1_times"; //Died 1 times
  /// <summary>
  /// The tikiments activation series runs 1, 3, 10, 50 and 100. Unlocking the power-up is one more
  /// entry.
  /// </summary>
  public const string achievement_acquire_and_activate_1_tikiments_times = "placeholder_achievement_acquire_and_activate_1_tikiments_times"; //Acquire and Activate 1 Tikiments times
  public const string achievement_kill_heavy_tiki = "placeholder_achievement_kill_heavy_tiki"; //Kill heavy tiki
  public const string achievement_use_100_bombs = "placeholder_achievement_use_100_bombs"; //Use 100 bombs
  public const string achievement_kill_10_heavy_tikis = "placeholder_achievement_kill_10_heavy_tikis"; //Kill 10 heavy tikis
  public const string achievement_kill_5000_toads = "placeholder_achievement_kill_5000_toads"; //Kill 5000 toads
  public const string achievement_acquire_and_activate_10_tikiments_times = "placeholder_achievement_acquire_and_activate_10_tikiments_times"; //Acquire and Activate 10 Tikiments times
  public const string achievement_kill_7_enemies_using_instakill = "placeholder_achievement_kill_7_enemies_using_instakill"; //Kill 7 enemies using instakill
  public const string achievement_kill_500_any_bosss = "placeholder_achievement_kill_500_any_bosss"; //Kill 500 any bosss
  public const string achievement_acquire_and_activate_1_barrier_times = "placeholder_achievement_acquire_and_activate_1_barrier_times"; //Acquire and Activate 1 Barrier times
  /// <summary>
  /// The level unlock entries are medium, hard, ultrahard and insane.
  /// </summary>
  public const string achievement_medium_level_unlocked = "placeholder_achievement_medium_level_unlocked"; //Medium Level unlocked
  public const string achievement_kill_charger = "placeholder_achievement_kill_charger"; //Kill charger
  public const string achievement_revive_3_times = "placeholder_achievement_revive_3_times"; //Revive 3 times
  /// <summary>
  /// The gorilla series runs 1, 5, 10, 50, 100, 1000, 5000 and 10000.
  /// </summary>
  public const string achievement_kill_10_gorillas = "placeholder_achievement_kill_10_gorillas"; //Kill 10 gorillas
  public const string achievement_acquire_and_activate_3_barrier_times = "placeholder_achievement_acquire_and_activate_3_barrier_times"; //Acquire and Activate 3 Barrier times
  public const string achievement_collect_all_the_coins_in_minigame_1_times = "placeholder_achievement_collect_all_the_coins_in_minigame_1_times"; //Collect all the coins in minigame 1 times
  public const string achievement_acquire_and_activate_10_barrier_times = "placeholder_achievement_acquire_and_activate_10_barrier_times"; //Acquire and Activate 10 Barrier times
  /// <summary>
  /// The slowmo activation series runs 1, 3, 10, 50 and 100.
  /// </summary>
  public const string achievement_acquire_and_activate_50_slowmo_times = "placeholder_achievement_acquire_and_activate_50_slowmo_times"; //Acquire and Activate 50 SlowMo times
  public const string achievement_kill_250_enemys_while_using_rambo = "placeholder_achievement_kill_250_enemys_while_using_rambo"; //Kill 250 enemys while using rambo
  public const string achievement_kill_1_gorilla = "placeholder_achievement_kill_1_gorilla"; //Kill 1 gorilla
  public const string achievement_use_50_bombs = "placeholder_achievement_use_50_bombs"; //Use 50 bombs
  public const string achievement_kill_100_warchief_shamans = "placeholder_achievement_kill_100_warchief_shamans"; //Kill 100 warchief shamans
  public const string achievement_kill_5_bats = "placeholder_achievement_kill_5_bats"; //Kill 5 bats
  public const string achievement_unlocked_8_character = "placeholder_achievement_unlocked_8_character"; //Unlocked 8 character
  public const string achievement_revive_1000_times = "placeholder_achievement_revive_1000_times"; //Revive 1000 times
  public const string achievement_kill_1000_heavy_tikis = "placeholder_achievement_kill_1000_heavy_tikis"; //Kill 1000 heavy tikis
  public const string achievement_kill_500_chargers = "placeholder_achievement_kill_500_chargers"; //Kill 500 chargers
  public const string achievement_collect_100_gem_in_one_run = "placeholder_achievement_collect_100_gem_in_one_run"; //Collect 100 gem in one run
  /// <summary>
  /// The lieutenant series starts at kill_lieutenant, then runs 10, 500, 1000, 25000, 50_000,
  /// 100_000 and 1_000_000.
  /// </summary>
  public const string achievement_kill_25000_lieutenants = "placeholder_achievement_kill_25000_lieutenants"; //Kill 25000 lieutenants
  public const string achievement_collect_250000_coin_in_one_run = "placeholder_achievement_collect_250000_coin_in_one_run"; //Collect 250000 coin in one run
  public const string achievement_died_1000_times = "placeholder_achievement_died_1000_times"; //Died 1000 times
  public const string achievement_collect_all_the_coins_in_minigame_5_times = "placeholder_achievement_collect_all_the_coins_in_minigame_5_times"; //Collect all the coins in minigame 5 times
  public const string achievement_kill_50_gorillas = "placeholder_achievement_kill_50_gorillas"; //Kill 50 gorillas
  public const string achievement_unlock_tikiments_power_up = "placeholder_achievement_unlock_tikiments_power_up"; //Unlock Tikiments Power Up
  public const string achievement_unlock_barrier_power_up = "placeholder_achievement_unlock_barrier_power_up"; //Unlock Barrier Power Up
  public const string achievement_kill_7_enemy_using_bomb = "placeholder_achievement_kill_7_enemy_using_bomb"; //Kill 7 enemy using bomb
  public const string achievement_acquire_and_activate_1_rambo_times = "placeholder_achievement_acquire_and_activate_1_rambo_times"; //Acquire and Activate 1 Rambo times
  public const string achievement_acquire_and_activate_3_instakill_times = "placeholder_achievement_acquire_and_activate_3_instakill_times"; //Acquire and Activate 3 Instakill times
  public const string achievement_kill_50_enemys_while_using_rambo = "placeholder_achievement_kill_50_enemys_while_using_rambo"; //Kill 50 enemys while using rambo
  public const string achievement_kill_10_chargers = "placeholder_achievement_kill_10_chargers"; //Kill 10 chargers
  public const string achievement_acquire_and_activate_100_instakill_times = "placeholder_achievement_acquire_and_activate_100_instakill_times"; //Acquire and Activate 100 Instakill times
  public const string achievement_acquire_and_activate_100_rambo_times = "placeholder_achievement_acquire_and_activate_100_rambo_times"; //Acquire and Activate 100 Rambo times
  public const string achievement_kill_lieutenant = "placeholder_achievement_kill_lieutenant"; //Kill lieutenant
  public const string achievement_kill_5000_gorillas = "placeholder_achievement_kill_5000_gorillas"; //Kill 5000 gorillas
  public const string achievement_collect_1000000_coin_in_one_run = "placeholder_achievement_collect_1000000_coin_in_one_run"; //Collect 1000000 coin in one run
  public const string achievement_unlock_rambo_power_up = "placeholder_achievement_unlock_rambo_power_up"; //Unlock Rambo Power Up
  public const string achievement_acquire_and_activate_50_rambo_times = "placeholder_achievement_acquire_and_activate_50_rambo_times"; //Acquire and Activate 50 Rambo times
  public const string achievement_collect_50_gem_in_one_run = "placeholder_achievement_collect_50_gem_in_one_run"; //Collect 50 gem in one run
  public const string achievement_kill_1_000_000_chargers = "placeholder_achievement_kill_1_000_000_chargers"; //Kill 1.000.000 chargers
  public const string achievement_revive_1_times = "placeholder_achievement_revive_1_times"; //Revive 1 times
  public const string achievement_kill_10_warchief_shamans = "placeholder_achievement_kill_10_warchief_shamans"; //Kill 10 warchief shamans
  public const string achievement_kill_warchief_shaman_using_spear_only = "placeholder_achievement_kill_warchief_shaman_using_spear_only"; //Kill warchief shaman using spear only
  public const string achievement_kill_1000_lieutenants = "placeholder_achievement_kill_1000_lieutenants"; //Kill 1000 lieutenants
  public const string achievement_kill_all_bosses_using_spear_only = "placeholder_achievement_kill_all_bosses_using_spear_only"; //Kill all bosses using spear only
  public const string achievement_acquire_50_health = "placeholder_achievement_acquire_50_health"; //Acquire 50 health
  public const string achievement_kill_bat_using_spear_only = "placeholder_achievement_kill_bat_using_spear_only"; //Kill bat using spear only
  public const string achievement_kill_a_boss = "placeholder_achievement_kill_a_boss"; //Kill a boss
  public const string achievement_throw_bomb_5_times = "placeholder_achievement_throw_bomb_5_times"; //Throw Bomb 5 times
  public const string achievement_kill_100_000_spreadshots = "placeholder_achievement_kill_100_000_spreadshots"; //Kill: 100.000 spreadshots
  public const string achievement_throw_bomb_50_times = "placeholder_achievement_throw_bomb_50_times"; //Throw Bomb 50 times
  public const string achievement_kill_10000_toads = "placeholder_achievement_kill_10000_toads"; //Kill 10000 toads
  public const string achievement_complete_tutorial = "placeholder_achievement_complete_tutorial"; //Complete Tutorial
  public const string achievement_died_250_times = "placeholder_achievement_died_250_times"; //Died 250 times
  public const string achievement_use_250_bombs = "placeholder_achievement_use_250_bombs"; //Use 250 bombs
  public const string achievement_collect_all_the_coins_in_minigame_10_times = "placeholder_achievement_collect_all_the_coins_in_minigame_10_times"; //Collect all the coins in minigame 10 times
  public const string achievement_use_1_000_bombs = "placeholder_achievement_use_1_000_bombs"; //Use 1000 bombs
  public const string achievement_acquire_and_activate_3_slowmo_times = "placeholder_achievement_acquire_and_activate_3_slowmo_times"; //Acquire and Activate 3 SlowMo times
  public const string achievement_kill_25000_chargers = "placeholder_achievement_kill_25000_chargers"; //Kill 25000 chargers
  public const string achievement_died_3_times = "placeholder_achievement_died_3_times"; //Died 3 times
  public const string achievement_kill_500_spreadshots = "placeholder_achievement_kill_500_spreadshots"; //Kill 500 spreadshots
  public const string achievement_unlock_instakill_power_up = "placeholder_achievement_unlock_instakill_power_up"; //Unlock Instakill Power Up
  public const string achievement_acquire_and_activate_3_tikiments_times = "placeholder_achievement_acquire_and_activate_3_tikiments_times"; //Acquire and Activate 3 Tikiments times
  public const string achievement_kill_toad_using_spear_only = "placeholder_achievement_kill_toad_using_spear_only"; //Kill toad using spear only
  public const string achievement_acquire_and_activate_100_tikiments_times = "placeholder_achievement_acquire_and_activate_100_tikiments_times"; //Acquire and Activate 100 Tikiments times
  public const string achievement_collect_5_gem_in_one_run = "placeholder_achievement_collect_5_gem_in_one_run"; //Collect 5 gem in one run
  public const string achievement_collect_500_coin_in_one_run = "placeholder_achievement_collect_500_coin_in_one_run"; //Collect 500 coin in one run
  public const string achievement_acquire_3_health = "placeholder_achievement_acquire_3_health"; //Acquire 3 health
  public const string achievement_acquire_1_health = "placeholder_achievement_acquire_1_health"; //Acquire 1 health
  public const string achievement_acquire_and_activate_10_rambo_times = "placeholder_achievement_acquire_and_activate_10_rambo_times"; //Acquire and Activate 10 Rambo times
  public const string achievement_collect_700_coin_in_one_run = "placeholder_achievement_collect_700_coin_in_one_run"; //Collect 700 coin in one run
  public const string achievement_revive_500_times = "placeholder_achievement_revive_500_times"; //Revive 500 times
  public const string achievement_kill_100_000_lieutenants = "placeholder_achievement_kill_100_000_lieutenants"; //Kill 100 000 lieutenants
  public const string achievement_collect_all_the_coins_in_minigame_1000_times = "placeholder_achievement_collect_all_the_coins_in_minigame_1000_times"; //Collect all the coins in minigame 1000 times
  public const string achievement_kill_5_toads = "placeholder_achievement_kill_5_toads"; //Kill 5 toads
  public const string achievement_kill_10_any_bosss = "placeholder_achievement_kill_10_any_bosss"; //Kill 10 any bosss
  public const string achievement_kill_500_enemys_while_using_rambo = "placeholder_achievement_kill_500_enemys_while_using_rambo"; //Kill 500 enemys while using rambo
  public const string achievement_kill_10_spreadshots = "placeholder_achievement_kill_10_spreadshots"; //Kill 10 spreadshots
  public const string achievement_acquire_and_activate_10_slowmo_times = "placeholder_achievement_acquire_and_activate_10_slowmo_times"; //Acquire and Activate 10 SlowMo times
  public const string achievement_kill_1000_warchief_shamans = "placeholder_achievement_kill_1000_warchief_shamans"; //Kill 1000 warchief shamans
  public const string achievement_insane_level_unlocked = "placeholder_achievement_insane_level_unlocked"; //Insane Level unlocked
  public const string achievement_ultrahard_level_unlocked = "placeholder_achievement_ultrahard_level_unlocked"; //Ultrahard Level unlocked
  public const string achievement_collect_500000_coin_in_one_run = "placeholder_achievement_collect_500000_coin_in_one_run"; //Collect 500000 coin in one run
  public const string achievement_kill_500_lieutenants = "placeholder_achievement_kill_500_lieutenants"; //Kill 500 lieutenants
  public const string achievement_kill_50_toads = "placeholder_achievement_kill_50_toads"; //Kill 50 toads
  public const string achievement_collect_10_gem_in_one_run = "placeholder_achievement_collect_10_gem_in_one_run"; //Collect 10 gem in one run
  public const string achievement_kill_25000_tikis = "placeholder_achievement_kill_25000_tikis"; //Kill 25000 tikis
  public const string achievement_acquire_1000_health = "placeholder_achievement_acquire_1000_health"; //Acquire 1000 health
  public const string achievement_kill_50_bats = "placeholder_achievement_kill_50_bats"; //Kill 50 bats
  public const string achievement_kill_10_toads = "placeholder_achievement_kill_10_toads"; //Kill 10 toads
  public const string achievement_acquire_and_activate_3_rambo_times = "placeholder_achievement_acquire_and_activate_3_rambo_times"; //Acquire and Activate 3 Rambo times
  public const string achievement_acquire_500_health = "placeholder_achievement_acquire_500_health"; //Acquire 500 health
  public const string achievement_kill_25000_spreadshots = "placeholder_achievement_kill_25000_spreadshots"; //Kill 25000 spreadshots
  public const string achievement_collect_100_coin_in_one_run = "placeholder_achievement_collect_100_coin_in_one_run"; //Collect 100 coin in one run
  public const string achievement_revive_100_times = "placeholder_achievement_revive_100_times"; //Revive 100 times
  public const string achievement_acquire_and_activate_50_instakill_times = "placeholder_achievement_acquire_and_activate_50_instakill_times"; //Acquire and Activate 50 Instakill times
  public const string achievement_throw_bomb_500_times = "placeholder_achievement_throw_bomb_500_times"; //Throw Bomb 500 times
  public const string achievement_kill_3_enemy_using_bomb = "placeholder_achievement_kill_3_enemy_using_bomb"; //Kill 3 enemy using bomb
  public const string achievement_kill_100000_heavy_tikis = "placeholder_achievement_kill_100000_heavy_tikis"; //Kill 100.000 heavy tikis
  public const string achievement_acquire_100_health = "placeholder_achievement_acquire_100_health"; //Acquire 100 health
  public const string achievement_kill_1000_spreadshots = "placeholder_achievement_kill_1000_spreadshots"; //Kill 1000 spreadshots
  public const string achievement_kill_25000_any_bosss = "placeholder_achievement_kill_25000_any_bosss"; //Kill 25.000 any bosss
  public const string achievement_kill_10_lieutenants = "placeholder_achievement_kill_10_lieutenants"; //Kill 10 lieutenants
  public const string achievement_kill_1_bat = "placeholder_achievement_kill_1_bat"; //Kill 1 bat
  public const string achievement_use_5_000_bombs = "placeholder_achievement_use_5_000_bombs"; //Use 5,000 bombs
  public const string achievement_throw_bomb_1_times = "placeholder_achievement_throw_bomb_1_times"; //Throw Bomb 1 times
  public const string achievement_kill_5_warchief_shamans = "placeholder_achievement_kill_5_warchief_shamans"; //Kill 5 warchief shamans
  public const string achievement_kill_5_enemies_using_instakill = "placeholder_achievement_kill_5_enemies_using_instakill"; //Kill 5 enemies using instakill
  public const string achievement_throw_spear_1000_times = "placeholder_achievement_throw_spear_1000_times"; //Throw Spear 1000 times
  public const string achievement_kill_1_000_000_lieutenants = "placeholder_achievement_kill_1_000_000_lieutenants"; //Kill 1.000.000 lieutenants
  public const string achievement_died_100_times = "placeholder_achievement_died_100_times"; //Died 100 times
  public const string achievement_throw_bomb_250_times = "placeholder_achievement_throw_bomb_250_times"; //Throw Bomb 250 times
  public const string achievement_kill_100_enemys_while_using_rambo = "placeholder_achievement_kill_100_enemys_while_using_rambo"; //Kill 100 enemys while using rambo
  public const string achievement_kill_spreadshot = "placeholder_achievement_kill_spreadshot"; //Kill spreadshot
  public const string achievement_kill_50_000_spreadshots = "placeholder_achievement_kill_50_000_spreadshots"; //Kill 50,000 spreadshots
  public const string achievement_kill_5_gorillas = "placeholder_achievement_kill_5_gorillas"; //Kill 5 gorillas
  public const string achievement_throw_bomb_100_times = "placeholder_achievement_throw_bomb_100_times"; //Throw Bomb 100 times
  public const string achievement_acquire_and_activate_1_slowmo_times = "placeholder_achievement_acquire_and_activate_1_slowmo_times"; //Acquire and Activate 1 SlowMo times
  public const string achievement_tikilike = "placeholder_achievement_tikilike"; //Tikilike
  public const string achievement_kill_100_gorillas = "placeholder_achievement_kill_100_gorillas"; //Kill 100 gorillas
  public const string achievement_a_million_tikis = "placeholder_achievement_a_million_tikis"; //A Million Tikis...
  public const string achievement_kill_1st_tiki = "placeholder_achievement_kill_1st_tiki"; //Kill 1st tiki
  public const string achievement_collect_100000_coin_in_one_run = "placeholder_achievement_collect_100000_coin_in_one_run"; //Collect 100000 coin in one run
  public const string achievement_kill_10000_gorillas = "placeholder_achievement_kill_10000_gorillas"; //Kill 10000 gorillas
  public const string achievement_kill_1000_toads = "placeholder_achievement_kill_1000_toads"; //Kill 1000 toads
  public const string achievement_collect_500_gem_in_one_run = "placeholder_achievement_collect_500_gem_in_one_run"; //Collect 500 gem in one run
  public const string achievement_booomeeer_tiki = "placeholder_achievement_booomeeer_tiki"; //Booomeeer Tiki
  public const string achievement_kill_1000_gorillas = "placeholder_achievement_kill_1000_gorillas"; //Kill 1000 gorillas
  public const string achievement_acquire_and_activate_100_slowmo_times = "placeholder_achievement_acquire_and_activate_100_slowmo_times"; //Acquire and Activate 100 SlowMo times
  public const string achievement_collect_all_the_coins_in_minigame_500_times = "placeholder_achievement_collect_all_the_coins_in_minigame_500_times"; //Collect all the coins in minigame 500 times
  public const string achievement_kill_10_tikis = "placeholder_achievement_kill_10_tikis"; //Kill 10 tikis
  public const string achievement_acquire_and_activate_50_tikiments_times = "placeholder_achievement_acquire_and_activate_50_tikiments_times"; //Acquire and Activate 50 Tikiments times
  public const string achievement_died_5_times = "placeholder_achievement_died_5_times"; //Died 5 times
  /// <summary>
  /// This is the only leaderboard id. It sits among the achievements, and its leaderboard_ prefix
  /// sets it apart.
  /// </summary>
  public const string leaderboard_highest_score = "placeholder_leaderboard_highest_score"; //Highest Score
  public const string achievement_use_10_bombs = "placeholder_achievement_use_10_bombs"; //Use 10 bombs
  public const string achievement_kill_100_000_any_bosss = "placeholder_achievement_kill_100_000_any_bosss"; //Kill 100.000 any bosss
  public const string achievement_kill_50_warchief_shamans = "placeholder_achievement_kill_50_warchief_shamans"; //Kill 50 warchief shamans
  public const string achievement_collect_all_the_coins_in_minigame_50_times = "placeholder_achievement_collect_all_the_coins_in_minigame_50_times"; //Collect all the coins in minigame 50 times
  public const string achievement_kill_50_000_lieutenants = "placeholder_achievement_kill_50_000_lieutenants"; //Kill 50000 lieutenants
  public const string achievement_collect_1000_coin_in_one_run = "placeholder_achievement_collect_1000_coin_in_one_run"; //Collect 1000 coin in one run
  public const string achievement_kill_50_000_chargers = "placeholder_achievement_kill_50_000_chargers"; //Kill 50,000 chargers
  public const string achievement_acquire_and_activate_100_barrier_times = "placeholder_achievement_acquire_and_activate_100_barrier_times"; //Acquire and Activate 100 Barrier times
  public const string achievement_hard_level_unlocked = "placeholder_achievement_hard_level_unlocked"; //Hard Level unlocked
  public const string achievement_kill_100_bats = "placeholder_achievement_kill_100_bats"; //Kill 100 bats
  public const string achievement_kill_1_warchief_shaman = "placeholder_achievement_kill_1_warchief_shaman"; //Kill 1 warchief shaman
  public const string achievement_acquire_250_health = "placeholder_achievement_acquire_250_health"; //Acquire 250 health
}
