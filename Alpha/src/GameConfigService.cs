/*
 * Copies the "gameconfig" service's JSON into static ad settings that other code reads. Any key
 * the data lacks keeps its current or default value.
 */
using Hive.Cms;
using Hive.Json;
using UnityEngine;
using SmartLocalization;

public class GameConfigService : CustomConfigCmsService
{
	public override string ServiceIdentifier
	{
		get { return "gameconfig"; }
	}

	public static bool ShowTapdaqOnStart = false;
	public static int TapdaqPeriodOnResult = 4;
	public static int StagedInterstitialMin = 9;
	public static int StagedInterstitialMax = 15;

	protected override void FillProperties(JsonObject data)
	{
		ShowTapdaqOnStart = data.OptBoolean("tapdaqOnStart", ShowTapdaqOnStart);
		TapdaqPeriodOnResult = data.OptInt32("tapdaqPeriodOnResult", TapdaqPeriodOnResult);
		// A period of 0 or less becomes int.MaxValue, so 0 and -3 both end up as 2147483647.
		if (TapdaqPeriodOnResult <= 0) TapdaqPeriodOnResult = int.MaxValue;
		StagedInterstitialMin = data.OptInt32("stagedInterstitialMin", StagedInterstitialMin);
		StagedInterstitialMax = data.OptInt32("stagedInterstitialMax", StagedInterstitialMax);
	}
}
