/// <summary>
/// Holds achievement and leaderboard identifier strings as public const fields, so callers refer to
/// them by field name instead of repeating the strings. Because they are const, each value is
/// copied into the referencing code at compile time, so changing a value means rebuilding every
/// assembly that uses it. The fields follow no particular order. Only one leaderboard constant sits
/// among the achievements.
/// </summary>
public static class GPGClass //Names of all achievements and leaderboards
{
	public const string achievement_london_cop = "CgkI_u-w8sgXEAIQJQ";

	public const string achievement_dark_cop = "CgkI_u-w8sgXEAIQLg";

	/// <summary>
	/// Belongs to a donut series with donuts_lover_100, donuts_lover_500, crazy_donuts_lover_5000
	/// and donuts_maniac_10_000. These tiers are spread through the class, not declared together.
	/// </summary>
	public const string achievement_crazy_donuts_lover_1000 = "CgkI_u-w8sgXEAIQAw";

	public const string achievement_village_cop = "CgkI_u-w8sgXEAIQLw";

	public const string achievement_amsterdam_cop = "CgkI_u-w8sgXEAIQFA";

	public const string achievement_cop_1 = "CgkI_u-w8sgXEAIQKg";

	public const string achievement_new_york_cop = "CgkI_u-w8sgXEAIQJg";

	public const string achievement_zau_cop = "CgkI_u-w8sgXEAIQGg";

	public const string achievement_national_cop = "CgkI_u-w8sgXEAIQMA";

	public const string achievement_decop = "CgkI_u-w8sgXEAIQFw";

	public const string achievement_abudhabi_cop = "CgkI_u-w8sgXEAIQKQ";

	public const string achievement_willey_cop = "CgkI_u-w8sgXEAIQIA";

	public const string achievement_gangnam_cop = "CgkI_u-w8sgXEAIQIw";

	/// <summary>
	/// distance_1 to distance_3 are declared together in sequence, unlike the donut tiers.
	/// </summary>
	public const string achievement_distance_1 = "CgkI_u-w8sgXEAIQBg";

	public const string achievement_distance_2 = "CgkI_u-w8sgXEAIQBw";

	public const string achievement_distance_3 = "CgkI_u-w8sgXEAIQCA";

	public const string achievement_lambo_cop = "CgkI_u-w8sgXEAIQKw";

	public const string achievement_crazy_donuts_lover_5000 = "CgkI_u-w8sgXEAIQBA";

	/// <summary>
	/// move_by_sides_1 to move_by_sides_3 form another numbered series declared in sequence.
	/// </summary>
	public const string achievement_move_by_sides_1 = "CgkI_u-w8sgXEAIQCQ";

	public const string achievement_move_by_sides_2 = "CgkI_u-w8sgXEAIQCg";

	public const string achievement_move_by_sides_3 = "CgkI_u-w8sgXEAIQCw";

	public const string achievement_company_cop = "CgkI_u-w8sgXEAIQHg";

	public const string achievement_smarty_cop = "CgkI_u-w8sgXEAIQFQ";

	public const string achievement_armorcop = "CgkI_u-w8sgXEAIQEg";

	public const string achievement_donuts_lover_100 = "CgkI_u-w8sgXEAIQAQ";
	
	public const string achievement_super_cop = "CgkI_u-w8sgXEAIQMw";

	public const string achievement_pick_cop = "CgkI_u-w8sgXEAIQIg";

	public const string achievement_humster_cop = "CgkI_u-w8sgXEAIQGA";

    /// <summary>
    /// The only leaderboard identifier; every other constant here names an achievement.
    /// </summary>
    public const string leaderboard_crazy_leaderboard = "CgkI_u-w8sgXEAIQAA";

	public const string achievement_lam_cop = "CgkI_u-w8sgXEAIQLQ";

	public const string achievement_tokyo_cop = "CgkI_u-w8sgXEAIQKA";

	public const string achievement_tractor_cop = "CgkI_u-w8sgXEAIQEA";

	public const string achievement_wats_cop = "CgkI_u-w8sgXEAIQFg";

	public const string achievement_rca_cop = "CgkI_u-w8sgXEAIQJw";

	public const string achievement_sweden_cop = "CgkI_u-w8sgXEAIQIQ";

	public const string achievement_bulldocop = "CgkI_u-w8sgXEAIQDw";

	public const string achievement_special_cop = "CgkI_u-w8sgXEAIQMQ";

	public const string achievement_retrocop = "CgkI_u-w8sgXEAIQEQ";

	public const string achievement_california_cop = "CgkI_u-w8sgXEAIQGw";

	public const string achievement_carabineri_cop = "CgkI_u-w8sgXEAIQEw";

	public const string achievement_motorcycle_cop = "CgkI_u-w8sgXEAIQHw";

	public const string achievement_ussr_cop = "CgkI_u-w8sgXEAIQGQ";

	public const string achievement_all_set_cop = "CgkI_u-w8sgXEAIQNA";

	public const string achievement_hong_cop = "CgkI_u-w8sgXEAIQJA";

	public const string achievement_modulla_cop = "CgkI_u-w8sgXEAIQLA";

	public const string achievement_airflight_cop = "CgkI_u-w8sgXEAIQHQ";

	public const string achievement_donuts_lover_500 = "CgkI_u-w8sgXEAIQAg";

	public const string achievement_catgirl_cop = "CgkI_u-w8sgXEAIQHA";

	public const string achievement_donuts_maniac_10_000 = "CgkI_u-w8sgXEAIQBQ";

	/// <summary>
	/// play_time_1 to play_time_3 are the third numbered series declared in sequence.
	/// </summary>
	public const string achievement_play_time_1 = "CgkI_u-w8sgXEAIQDA";

	public const string achievement_play_time_2 = "CgkI_u-w8sgXEAIQDQ";

	public const string achievement_play_time_3 = "CgkI_u-w8sgXEAIQDg";

	public const string achievement_strong_cop = "CgkI_u-w8sgXEAIQMg";
}
